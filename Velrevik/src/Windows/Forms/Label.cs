using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velrevik.Windows.Forms
{
    /// <summary>
    /// Represents a label whose back color may be transparent, so that the parent's background shows behind its text.
    /// </summary>
    public class Label : Control
    {
        /// <summary>The current text alignment.</summary>
        private ContentAlignment textAlign = ContentAlignment.TopLeft;

        /// <summary>
        /// Initializes a new instance of the <see cref="Label"/> class.
        /// </summary>
        public Label()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Gets or sets the alignment of the text in the label.
        /// </summary>
        /// <value>The alignment of the text in the label.</value>
        public ContentAlignment TextAlign
        {
            get { return textAlign; }
            set
            {
                if (textAlign != value)
                {
                    textAlign = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.TextChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnTextChanged(EventArgs e)
        {
            Invalidate();
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush foreColorBrush = new SolidBrush(ForeColor))
            using (StringFormat format = ControlPaint.StringFormatForAlignment(textAlign))
            {
                e.Graphics.DrawString(Text, Font, foreColorBrush, ClientRectangle, format);
            }
            base.OnPaint(e);
        }
    }
}
