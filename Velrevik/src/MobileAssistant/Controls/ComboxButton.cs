using System;
using System.Drawing;
using System.Windows.Forms;
using Velrevik.Drawing;
using Velrevik.Drawing.Drawing2D;
using Velrevik.Windows.Forms;


namespace Velrevik.MobileAssistant.Controls
{
    /// <summary>
    /// Represents the ComboxButton Control.
    /// </summary>
    public class ComboxButton : Control
    {
        #region Class variables

        /// <summary>Default foreground color</summary>
        private static readonly Color DefaultForeColor = Color.White;
        /// <summary>Default back color for disabled buttons</summary>
        private static readonly Color DefaultDisabledBackColor = Color.Gray;
        /// <summary>Default top button back color</summary>
        private static readonly Color DefaultBackColorTop = Color.FromArgb(189, 215, 252);
        /// <summary>Default bottom button back color</summary>
        private static readonly Color DefaultBackColorBottom = Color.FromArgb(0, 0, 191);
        /// <summary>Default border color</summary>
        private static readonly Color DefaultBorderColor = Color.FromArgb(0, 0, 179);
        /// <summary>Default flat button back color</summary>
        private static readonly Color DefaultBackColorNormal = Color.FromArgb(57, 23, 252);
        /// <summary>Default button edge size</summary>
        private static readonly Size DefaultEdgeSize = new Size(10, 10);
             
        /// <summary>The current foreground color</summary>
        private Color foreColor = DefaultForeColor;
        /// <summary>The current flat button back color</summary>
        private Color backColorNormal = DefaultBackColorNormal;
        /// <summary>The current top button back color</summary>
        private Color backColorTop = DefaultBackColorTop;
        /// <summary>The current bottom button back color</summary>
        private Color backColorBottom = DefaultBackColorBottom;
        /// <summary>The current border color</summary>
        private Color borderColor = DefaultBorderColor;
        /// <summary>The current back color for disabled buttons</summary>
        private Color disabledBackColor = DefaultDisabledBackColor;
        /// <summary>The current key text to display on this control</summary>
        private string keyText;
        /// <summary>The current text to display on this control</summary>
        private string text;
        /// <summary>The font of the key</summary>
        private Font keyFont;
        /// <summary>The button sizes</summary>
        private Size edgeSize = DefaultEdgeSize;
        /// <summary>The current drawing style</summary>
        private DrawingStyle drawingStyle = DrawingStyle.VerticalGradientFlat;
        /// <summary>The current button state</summary>
        private ControlState state;
        /// <summary>Determines if the left mouse button is pressed</summary>
        private bool mouseDown;

        /// <summary>A brush used to draw the button with a "normal" gradient</summary>
        private GdiLinearGradientBrush buttonUpGradientBrush;
        /// <summary>A brush used to draw the button with a "down" gradient</summary>
        private GdiLinearGradientBrush buttonDownGradientBrush;
        /// <summary>A double buffer for drawing operations</summary>
        private Bitmap doubleBufferBitmap;
        /// <summary>Custom blend used for vertical gradient mode</summary>
        private static readonly Blend gradientBlend;

        static ComboxButton()
        {
            gradientBlend = new Blend();
            gradientBlend.Positions = new float[] { 0.0f, 0.2f, 0.8f, 1.0f };
            gradientBlend.Factors = new float[] { 0f, 0.3f, 0.7f, 1f };
        }

        #endregion


        #region Public members

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboxButton"/> class.
        /// </summary>
        public ComboxButton()
        {
        }

        /// <summary>
        /// Gets or sets the foreground color of the control.
        /// </summary>
        /// <value>The foreground color of the control.</value>
        public override Color ForeColor
        {
            get { return foreColor; }
            set
            {
                if (foreColor != value)
                {
                    foreColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="ForeColor"/> to its default value.
        /// </summary>
        public void ResetForeColor()
        {
            ForeColor = DefaultForeColor;
        }

        private bool ShouldSerializeForeColor()
        {
            return foreColor != DefaultForeColor;
        }

        /// <summary>
        /// Gets or sets the back color of the top button.
        /// </summary>
        /// <value>The back color of the top button.</value>
        public Color BackColorTop
        {
            get { return backColorTop; }
            set
            {
                if (backColorTop != value)
                {
                    backColorTop = value;
                    DisposeGradientBrushes();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="BackColorTop"/> to its default value.
        /// </summary>
        public void ResetBackColorTop()
        {
            BackColorTop = DefaultBackColorTop;
        }

        private bool ShouldSerializeBackColorTop()
        {
            return backColorTop != DefaultBackColorTop;
        }

        /// <summary>
        /// Gets or sets the back color of the bottom button.
        /// </summary>
        /// <value>The back color of the bottom button.</value>
        public Color BackColorBottom
        {
            get { return backColorBottom; }
            set
            {
                if (backColorBottom != value)
                {
                    backColorBottom = value;
                    DisposeGradientBrushes();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="BackColorBottom"/> to its default value.
        /// </summary>
        public void ResetBackColorBottom()
        {
            BackColorBottom = DefaultBackColorBottom;
        }

        private bool ShouldSerializeBackColorBottom()
        {
            return backColorBottom != DefaultBackColorBottom;
        }

        /// <summary>
        /// Gets or sets the back color of normal (flat) buttons.
        /// </summary>
        /// <value>The back color of the normal (flat) buttons.</value>
        public Color BackColorNormal
        {
            get { return backColorNormal; }
            set
            {
                if (backColorNormal != value)
                {
                    backColorNormal = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="BackColorNormal"/> to its default value.
        /// </summary>
        public void ResetBackColorNormal()
        {
            BackColorNormal = DefaultBackColorNormal;
        }

        private bool ShouldSerializeBackColorNormal()
        {
            return backColorNormal != DefaultBackColorNormal;
        }

        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        /// <value>The border color.</value>
        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                if (borderColor != value)
                {
                    borderColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="BorderColor"/> to its default value.
        /// </summary>
        public void ResetBorderColor()
        {
            BorderColor = DefaultBorderColor;
        }

        private bool ShouldSerializeBorderColor()
        {
            return borderColor != DefaultBorderColor;
        }

        /// <summary>
        /// Gets or sets the back color used for disabled buttons.
        /// </summary>
        /// <value>The back color used for disabled buttons.</value>
        public Color DisabledBackColor
        {
            get { return disabledBackColor; }
            set
            {
                if (disabledBackColor != value)
                {
                    disabledBackColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="DisabledBackColor"/> to its default value.
        /// </summary>
        public void ResetDisabledBackColor()
        {
            DisabledBackColor = DefaultDisabledBackColor;
        }

        private bool ShouldSerializeDisabledBackColor()
        {
            return disabledBackColor != DefaultDisabledBackColor;
        }

		public override string Text
		{
			get { return text == null ? "" : text; }
			set
			{
				if (text != value)
				{
					text = value;
					Invalidate();
				}
			}
		}

		public string KeyText
		{
			get { return keyText; }
			set
			{
				if (keyText != value)
				{
					keyText = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the font of the key text displayed by the control.
		/// </summary>
		/// <value>The font of the key text displayed by the control.</value>
		public Font KeyFont
		{
			get { return keyFont == null ? Font : keyFont; }
			set
			{
				if (keyFont != value)
				{
					if (keyFont != null)
					{
						keyFont.Dispose();
					}
					keyFont = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Resets the <see cref="KeyFont"/> to its default value.
		/// </summary>
		public void ResetKeyFont()
		{
			KeyFont = null;
		}

		private bool ShouldSerializeKeyFont()
		{
			return keyFont != null;
		}

        /// <summary>
        /// Gets or sets the button edge sizes.
        /// </summary>
        /// <value>The button edge sizes.</value>
        public Size EdgeSize
        {
            get { return edgeSize; }
            set
            {
                if (edgeSize != value)
                {
                    edgeSize = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="EdgeSize"/> to its default value.
        /// </summary>
        public void ResetEdgeSize()
        {
            EdgeSize = DefaultEdgeSize;
        }

        private bool ShouldSerializeEdgeSize()
        {
            return edgeSize != DefaultEdgeSize;
        }

        /// <summary>
        /// Gets or sets the drawing style.
        /// </summary>
        /// <value>The drawing style.</value>
        public DrawingStyle Style
        {
            get { return drawingStyle; }
            set
            {
                if (drawingStyle != value)
                {
                    drawingStyle = value;
                    DisposeGradientBrushes();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the Control is in pressed state.
        /// </summary>
        /// <value>Returns <c>true</c> if the control is pressed; otherwise <c>false</c></value>
        public bool Pressed
        {
            get { return Enabled && state == ControlState.Pressed; }
            set 
            {
                if (Enabled)
                {
                    UpdateState(value ? ControlState.Pressed : ControlState.Normal);
                }
            }
        }

        /// <summary>
        /// Releases all resources used by this <see cref="ComboxButton"/>.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (buttonUpGradientBrush != null)
                    {
                        buttonUpGradientBrush.Dispose();
                        buttonUpGradientBrush = null;
                    }
                    if (buttonDownGradientBrush != null)
                    {
                        buttonDownGradientBrush.Dispose();
                        buttonDownGradientBrush = null;
                    }
                    ResetDoubleBufferBitmap();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"></see> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (DesignHelper.DesignMode)
            {
                return;
            }

            Bitmap bitmap = DoubleBufferBitmap;
            using (GdiGraphics gdiGfx = GdiGraphics.FromImage(bitmap))
            {
                PaintEventArgs newE = new PaintEventArgs(gdiGfx.Graphics, ClientRectangle);

                PaintTransparentBackground(gdiGfx, newE);
                DrawBackground(gdiGfx);
                DrawText(gdiGfx);

                //Draw the bitmap in a single operation to avoid flicker
                e.Graphics.DrawImage(bitmap, 0, 0);
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.PaintBackground"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"></see> that contains information about the control to paint.</param>
        /// <remarks>The drawing is done in <see cref="OnPaint"/></remarks>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Resize"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            ResetDoubleBufferBitmap();
            DisposeGradientBrushes();
            base.OnResize(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseDown"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"></see> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Capture = true;
                mouseDown = true;
                UpdateState(ControlState.Pressed);
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"></see> that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            Capture = false;
            mouseDown = false;
            UpdateState(ControlState.Normal);

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseMove"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"></see> that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (mouseDown)
            {
                UpdateState(ClientRectangle.Contains(e.X, e.Y) ? ControlState.Pressed : ControlState.Normal);
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Scales the control and all child controls by the specified scaling factor.
        /// </summary>
        /// <param name="factor">The height and width of the control after scaling.</param>
        /// <param name="specified">A <see cref="T:System.Windows.Forms.BoundsSpecified"></see> value representing the bounds of the control to use when scaling.</param>
        /// <exception cref="T:System.InvalidOperationException">The <see cref="M:System.Windows.Forms.Control.ScaleControl(System.Drawing.SizeF,System.Windows.Forms.BoundsSpecified)"></see> cannot be called before the <see cref="M:System.Windows.Forms.Control.CreateControl"></see> method is called on the control.</exception>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            edgeSize.Height = (int)(edgeSize.Height * factor.Height);
            edgeSize.Width = (int)(edgeSize.Width * factor.Width);
            base.ScaleControl(factor, specified);
        }

        /// <summary>
		/// Occurs when the control is clicked.
		/// </summary>
		public new event EventHandler Click
		{
			add { base.Click += value; }
			remove { base.Click -= value; }
		}

        #endregion

        #region Private Members

        /// <summary>
        /// Gets the rectangle used to draw the text.
        /// </summary>
        /// <value>The rectangle used to draw the text.</value>
        private Rectangle TextRectangle
        {
            get
            {
                Size clientSize = ClientSize;
                int halfEdgeWidth = edgeSize.Width / 2;
                int halfEdgeHeight = edgeSize.Height / 2;

                return new Rectangle(
                    halfEdgeWidth,
                    halfEdgeHeight,
                    clientSize.Width - halfEdgeWidth,
                    clientSize.Height - 1 - halfEdgeHeight);

            }
        }


        /// <summary>
        /// Gets the brush used to draw the button with a "normal" gradient.
        /// </summary>
        /// <value>The brush used to draw the opened button.</value>
        private GdiLinearGradientBrush ButtonUpGradientBrush
        {
            get
            {
                if (buttonUpGradientBrush == null)
                {
                    buttonUpGradientBrush = new GdiLinearGradientBrush(ClientRectangle, backColorTop, backColorBottom, LinearGradientMode.Vertical);
                    if (drawingStyle == DrawingStyle.VerticalGradient3D)
                    {
                        buttonUpGradientBrush.Blend = gradientBlend;
                    }
                }
                return buttonUpGradientBrush;
            }
        }

        /// <summary>
        /// Gets the brush used to draw the button with a "down" gradient.
        /// </summary>
        /// <value>The brush used to draw the closed button.</value>
        private GdiLinearGradientBrush ButtonDownGradientBrush
        {
            get
            {
                Color c1 = ColorCalculator.AdjustLuminance(backColorTop, 400, ColorCalculator.Mode.Relative);
                Color c2 = ColorCalculator.AdjustLuminance(backColorBottom, 400, ColorCalculator.Mode.Relative);

                if (buttonDownGradientBrush == null)
                {
                    buttonDownGradientBrush = new GdiLinearGradientBrush(ClientRectangle, c1, c2, LinearGradientMode.Vertical);
                    if (drawingStyle == DrawingStyle.VerticalGradient3D)
                    {
                        buttonDownGradientBrush.Blend = gradientBlend;
                    }
                }
                return buttonDownGradientBrush;
            }
        }

        private Bitmap DoubleBufferBitmap
        {
            get
            {
                if (doubleBufferBitmap == null)
                {
                    doubleBufferBitmap = new Bitmap(ClientSize.Width, ClientSize.Height);
                }

                return doubleBufferBitmap;
            }
        }

        /// <summary>
        /// Draws the background.
        /// </summary>
        /// <param name="gdiGfx">The GDI graphics.</param>
        private void DrawBackground(GdiGraphics gdiGfx)
        {
            if (Enabled)
            {
                using (GdiPen borderPen = new GdiPen(borderColor, 1))
                {
                    if (drawingStyle == DrawingStyle.VerticalGradientFlat || drawingStyle == DrawingStyle.VerticalGradient3D)
                    {
                        // Fill the background with a gradient brush
                        if (state == ControlState.Normal)
                        {
                            gdiGfx.FillRoundedRectangle(borderPen, ButtonUpGradientBrush, ClientRectangle, edgeSize);
                        }
                        else
                        {
                            gdiGfx.FillRoundedRectangle(borderPen, ButtonDownGradientBrush, ClientRectangle, edgeSize);
                        }
                    }
                    else
                    {
                        // Fill the background with the normal backcolor
                        Color backColor = state == ControlState.Normal ? backColorNormal : ColorCalculator.AdjustLuminance(backColorNormal, 400, ColorCalculator.Mode.Relative);
                        gdiGfx.FillRoundedRectangle(backColor, ClientRectangle, edgeSize);
                    }
                }
            }
            else
            {
                //Draw the background
                gdiGfx.FillRoundedRectangle(disabledBackColor, ClientRectangle, edgeSize);
            }
        }

		private void DrawText(GdiGraphics gdiGfx)
		{
			if (!Enabled)
			{
				return;
			}

			Graphics gfx = gdiGfx.Graphics;
			using (SolidBrush foreColorBrush = new SolidBrush(ForeColor))
			{
				gdiGfx.BackgroundMode = BackgroundMode.Transparent;
				Font font;
				SizeF textSize;
				RectangleF textRect;

                Size clientSize = ClientSize;
                int xOffset = (int)Math.Ceiling(edgeSize.Width * 0.25f);
                int yOffset = (int)Math.Ceiling(edgeSize.Height * 0.25f);
                int maxRectWidth = clientSize.Width - xOffset * 2 - 1;
				int maxRectHeight = clientSize.Height - yOffset * 2;

                //Draw the key text if it is display
				if (keyText != null && keyText.Length > 0)
				{
					font = KeyFont;
					textSize = gfx.MeasureString(keyText, font);
					textRect = new RectangleF(
						maxRectWidth - textSize.Width + xOffset,
						1,
						textSize.Width,
						textSize.Height);

					gfx.DrawString(keyText, KeyFont, foreColorBrush, textRect);
				}

				//Draw the text
				if (text != null)
				{
					font = Font;
					textSize = gdiGfx.MeasureString(text, font, maxRectWidth, maxRectHeight);
					textRect = new RectangleF(
						xOffset,
						Math.Max(clientSize.Height - textSize.Height - yOffset, yOffset),
						maxRectWidth,
						textSize.Height);

					gfx.DrawString(text, font, foreColorBrush, textRect);
				}
			}
		}

        /// <summary>
        /// Paints the transparent background using the parent background.
        /// </summary>
        private void PaintTransparentBackground(GdiGraphics gdiGraphics, PaintEventArgs e)
        {
            IPaintControl parentControl = Parent as IPaintControl;
            if (parentControl != null)
            {
                Graphics gfx = gdiGraphics.Graphics;

                //Modify the point of origin on the graphic object
                Point controlLocation = this.Location;
                Point prevOrigin = gdiGraphics.SetViewportOrigin(-controlLocation.X, -controlLocation.Y);

                using (Region clipRegion = new Region(this.ClientRectangle))
                {
                    gfx.Clip = clipRegion;

                    parentControl.InvokePaintBackground(e);

                    //Reset the point of origin
                    gdiGraphics.SetViewportOrigin(prevOrigin);

                    gfx.ResetClip();
                }
            }
            else
            {
                base.OnPaintBackground(e);
            }
        }

        /// <summary>
        /// Disposes all the gradient brushes.
        /// </summary>
        private void DisposeGradientBrushes()
        {
            if (buttonUpGradientBrush != null)
            {
                buttonUpGradientBrush.Dispose();
                buttonUpGradientBrush = null;
            }
            if (buttonDownGradientBrush != null)
            {
                buttonDownGradientBrush.Dispose();
                buttonDownGradientBrush = null;
            }
        }

        /// <summary>
        /// Updates the state.
        /// </summary>
        /// <param name="newState">The new state.</param>
        private void UpdateState(ControlState newState)
        {
            if (state != newState)
            {
                state = newState;
                Invalidate();
            }
        }

        /// <summary>
        /// Resets the double buffer bitmap.
        /// </summary>
        private void ResetDoubleBufferBitmap()
        {
            if (doubleBufferBitmap != null)
            {
                doubleBufferBitmap.Dispose();
                doubleBufferBitmap = null;
            }
        }

        #endregion
    }
}
