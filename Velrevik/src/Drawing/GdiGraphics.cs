using System;
using System.Drawing;
using Velrevik.Internal;


namespace Velrevik.Drawing
{
    /// <summary>
    /// Provides a wrapper around GDI functions for drawing operations.
    /// </summary>
    /// <remarks>This class cannot be inherited.</remarks>
    public sealed class GdiGraphics : IDisposable
    {
        /// <summary>The regular .NET graphics object</summary>
        private Graphics graphics;
        /// <summary>Whether the graphics object was created from an image here, and is disposed with this object</summary>
        private bool ownsGraphics;
        private GdiGraphics(Graphics graphics)
        {
            this.graphics = graphics;
        }

        ~GdiGraphics()
        {
            Dispose(false);
        }

        /// <summary>
        /// Gets the underlying .NET graphics object.
        /// </summary>
        /// <value>The underlying .NET graphics object.</value>
        public Graphics Graphics
        {
            get { return graphics; }
        }

        /// <summary>
        /// Gets or sets the mode that determines how colors are blended.
        /// </summary>
        /// <value>The mode that determines how colors are blended.</value>
        public BackgroundMode BackgroundMode
        {
            get
            {
                IntPtr hDC = graphics.GetHdc();
                BackgroundMode mode = (BackgroundMode)SafeNativeMethods.GetBkMode(hDC);
                graphics.ReleaseHdc(hDC);
                return mode;
            }
            set
            {
                IntPtr hDC = graphics.GetHdc();
                SafeNativeMethods.SetBkMode(hDC, (int)value);
                graphics.ReleaseHdc(hDC);
            }
        }

        /// <summary>
        /// Creates a <see cref="GdiGraphics"/> object from the specified .NET <see cref="Graphics"/> object.
        /// </summary>
        /// <param name="graphics">The .NET <see cref="Graphics"/> object for which a GdiGraphics is to be created.</param>
        /// <returns>The new <see cref="GdiGraphics"/> object.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="graphics"/> is <c>null</c>.</exception> 
        public static GdiGraphics FromGraphics(Graphics graphics)
        {
            if (graphics == null)
            {
                throw new ArgumentNullException("graphics");
            }

            return new GdiGraphics(graphics);
        }

        /// <summary>
        /// Creates a new <see cref="GdiGraphics"/> object from the specified Image object.
        /// </summary>
        /// <param name="image">The Image from which to create the new Graphics.</param>
        /// <returns>The new GdiGraphics object.</returns>
        public static GdiGraphics FromImage(Image image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            GdiGraphics gdiGraphics = new GdiGraphics(Graphics.FromImage(image));
            gdiGraphics.ownsGraphics = true;
            return gdiGraphics;
        }

        /// <summary>
        /// Draws a rounded rectangle specified by a <see cref="Rectangle"/> structure and a pen using the specified corner radius values.
        /// </summary>
        /// <param name="rectangle">A rectangle structure that represents the rectangle to outline with the specified Pen object.</param>
        /// <param name="size">A <see cref="Size"/> object that represents the size of the ellipse corners of the rectangle.</param>
        /// <param name="pen">A Pen object that determines the color, width, and line style of the rectangle.</param>
        public void DrawRoundedRectangle(GdiPen pen, Rectangle rectangle, Size size)
        {
            IntPtr hDC = graphics.GetHdc();
            IntPtr penHandle = SafeNativeMethods.SelectObject(hDC, pen.Handle);
            int bkMode = SafeNativeMethods.SetBkMode(hDC, (int)BackgroundMode.Transparent);
            SafeNativeMethods.RoundRect(hDC, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom, size.Width, size.Height);
            SafeNativeMethods.SetBkMode(hDC, bkMode);
            SafeNativeMethods.SelectObject(hDC, penHandle);
            graphics.ReleaseHdc(hDC);
        }

        /// <summary>
        /// Draws a rounded rectangle specified by a <see cref="Rectangle"/> structure using the specified corner radius values.
        /// </summary>
        /// <param name="color">The color of the rectangle.</param>
        /// <param name="rectangle">A rectangle structure that represents the rectangle to drawn.</param>
        /// <param name="size">A <see cref="Size"/> object that represents the size of the ellipse corners of the rectangle.</param>
        public void FillRoundedRectangle(Color color, Rectangle rectangle, Size size)
        {
            using (GdiPen pen = new GdiPen(color))
            using (GdiSolidBrush brush = new GdiSolidBrush(color))
            {
                IntPtr hDC = graphics.GetHdc();
                IntPtr penHandle = SafeNativeMethods.SelectObject(hDC, pen.Handle);
                IntPtr brushHandle = SafeNativeMethods.SelectObject(hDC, brush.Handle);

                SafeNativeMethods.RoundRect(hDC, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom, size.Width, size.Height);

                SafeNativeMethods.SelectObject(hDC, penHandle);
                SafeNativeMethods.SelectObject(hDC, brushHandle);
                graphics.ReleaseHdc(hDC);
            }
        }

        /// <summary>
        /// Fills a rounded rectangle specified by a <see cref="Rectangle"/> structure using the specified corner radius values.
        /// </summary>
        /// <param name="pen">A <see cref="GdiPen"/> object that determines the color, width, and line style of the rectangle.</param>
        /// <param name="rectangle">A rectangle structure that represents the rectangle to fill with the specified brush.</param>
        /// <param name="size">A <see cref="Size"/> object that represents the size of the ellipse corners of the rectangle.</param>
        public void FillRoundedRectangle(GdiPen pen, GdiBrush brush, Rectangle rectangle, Size size)
        {
            IntPtr hDC = graphics.GetHdc();
            IntPtr penHandle = SafeNativeMethods.SelectObject(hDC, pen.Handle);
            IntPtr brushHandle = SafeNativeMethods.SelectObject(hDC, brush.Handle);
            SafeNativeMethods.RoundRect(hDC, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom, size.Width, size.Height);
            SafeNativeMethods.SelectObject(hDC, brushHandle);
            SafeNativeMethods.SelectObject(hDC, penHandle);
            graphics.ReleaseHdc(hDC);
        }

        /// <summary>
        /// Sets the viewport origin.
        /// </summary>
        /// <param name="x">The specifies the new x-coordinate of the viewport origin.</param>
        /// <param name="y">The specifies the new y-coordinate of the viewport origin.</param>
        /// <returns>The previous origin of the viewport.</returns>
        /// <remarks>The origin of the viewport is the point to which the GDI maps the window origin.</remarks>
        public Point SetViewportOrigin(int x, int y)
        {
            NativeMethods.POINT prevOrigin;
            IntPtr hDC = graphics.GetHdc();
            SafeNativeMethods.SetViewportOrgEx(hDC, x, y, out prevOrigin);
            graphics.ReleaseHdc(hDC);

            return new Point(prevOrigin.x, prevOrigin.y);
        }

        /// <summary>
        /// Sets the viewport origin.
        /// </summary>
        /// <param name="origin">The new origin of the viewport.</param>
        /// <returns>The previous origin of the viewport.</returns>
        /// <remarks>The origin of the viewport is the point to which the GDI maps the window origin.</remarks>
        public Point SetViewportOrigin(Point origin)
        {
            return SetViewportOrigin(origin.X, origin.Y);
        }

        /// <summary>
        /// Measures the height of a text string when drawn.
        /// </summary>
        /// <param name="text">The text to measure.</param>
        /// <param name="font">The font to draw the text with.</param>
        /// <param name="width">The maximum width of the string.</param>
        /// <param name="height">The maximum height of the string.</param>
        /// <returns>A SizeF the specifies the required size to sufficiently enclose the specified text.</returns>
        public SizeF MeasureString(String text, Font font, int width, int height)
        {
            IntPtr hDC = graphics.GetHdc();
            IntPtr hFont = font.ToHfont();
            IntPtr prevFont = SafeNativeMethods.SelectObject(hDC, hFont);

            NativeMethods.RECT rect = new NativeMethods.RECT();
            rect.right = width;
            rect.bottom = height;

            int textHeight = SafeNativeMethods.DrawText(hDC, text, text.Length, ref rect, 
                (uint)(NativeMethods.DrawTextFlags.Left | NativeMethods.DrawTextFlags.Top | NativeMethods.DrawTextFlags.WordBreak | NativeMethods.DrawTextFlags.CalcRect));

            SafeNativeMethods.SelectObject(hDC, prevFont);
            SafeNativeMethods.DeleteObject(hFont);
            graphics.ReleaseHdc(hDC);

            return new SizeF(width, textHeight);
        }

        /// <summary>
        /// Performs a gradient fill operation.
        /// </summary>
        /// <param name="rectangle">The rectangle that defines the interior of the gradient.</param>
        /// <param name="startColor">The color of the start point of the rectangle.</param>
        /// <param name="endColor">The color of the end point of the rectangle.</param>
        /// <param name="mode">The mode of the gradient.</param>
        /// <remarks>This method is not supported on Pocket PC 2002 or Pocket PC 2003.</remarks>
        public void GradientFill(Rectangle rectangle, Color startColor, Color endColor, GradientFillMode mode)
        {
            NativeMethods.TRIVERTEX[] tvertex = new NativeMethods.TRIVERTEX[2]
            {
                new NativeMethods.TRIVERTEX(rectangle.Left, rectangle.Top, startColor),
                new NativeMethods.TRIVERTEX(rectangle.Right, rectangle.Bottom, endColor)
            };

            NativeMethods.GRADIENT_RECT[] gRect = new NativeMethods.GRADIENT_RECT[1];
            gRect[0].UpperLeft = 0;
            gRect[0].LowerRight = 1;

            IntPtr hDC = graphics.GetHdc();
            SafeNativeMethods.GradientFill(hDC, tvertex, tvertex.Length, gRect, gRect.Length, mode);
            graphics.ReleaseHdc(hDC);
        }

        /// <summary>
        /// Releases all resources used by this <see cref="GdiGraphics"/>.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing && ownsGraphics)
            {
                graphics.Dispose();
            }
        }
    }
}
