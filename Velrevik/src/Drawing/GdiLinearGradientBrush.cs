using System;
using System.Drawing;
using Velrevik.Drawing.Drawing2D;
using Velrevik.Internal;

namespace Velrevik.Drawing
{
    /// <summary>
    /// A GDI pattern brush that holds a linear gradient over a rectangle.
    /// </summary>
    public sealed class GdiLinearGradientBrush : GdiBrush
    {
        /// <summary>The rectangle of the gradient.</summary>
        private Rectangle rectangle;
        /// <summary>The color at the start of the gradient.</summary>
        private Color startColor;
        /// <summary>The color at the end of the gradient.</summary>
        private Color endColor;
        /// <summary>The direction of the gradient.</summary>
        private LinearGradientMode mode;
        /// <summary>The blend of the gradient; <c>null</c> for an even one.</summary>
        private Blend blend;

        /// <summary>
        /// Initializes a new brush with a gradient from the start to the end color.
        /// </summary>
        /// <param name="rectangle">The rectangle of the gradient.</param>
        /// <param name="startColor">The color at the start of the gradient.</param>
        /// <param name="endColor">The color at the end of the gradient.</param>
        /// <param name="mode">The direction of the gradient.</param>
        public GdiLinearGradientBrush(Rectangle rectangle, Color startColor, Color endColor, LinearGradientMode mode)
        {
            this.rectangle = rectangle;
            this.startColor = startColor;
            this.endColor = endColor;
            this.mode = mode;
        }

        /// <summary>
        /// Gets or sets the blend: at each position along the gradient, the share of the end color.
        /// </summary>
        public Blend Blend
        {
            get { return blend; }
            set
            {
                blend = value;
                Dispose();
            }
        }

        /// <summary>
        /// Draws the gradient into a bitmap, piece by piece between the blend's positions, and makes a pattern brush of it.
        /// </summary>
        /// <returns>The GDI brush handle.</returns>
        protected override IntPtr CreateHandle()
        {
            float[] positions = blend == null ? new float[] { 0f, 1f } : blend.Positions;
            float[] factors = blend == null ? new float[] { 0f, 1f } : blend.Factors;
            bool vertical = mode == LinearGradientMode.Vertical;

            using (Bitmap bitmap = new Bitmap(Math.Max(rectangle.Width, 1), Math.Max(rectangle.Height, 1)))
            {
                int length = vertical ? bitmap.Height : bitmap.Width;
                using (GdiGraphics gdiGfx = GdiGraphics.FromImage(bitmap))
                {
                    for (int i = 0; i + 1 < positions.Length; i++)
                    {
                        int start = (int)(positions[i] * length);
                        int end = (int)(positions[i + 1] * length);
                        Rectangle part = vertical
                            ? new Rectangle(0, start, bitmap.Width, end - start)
                            : new Rectangle(start, 0, end - start, bitmap.Height);
                        gdiGfx.GradientFill(part, Mix(factors[i]), Mix(factors[i + 1]),
                            vertical ? GradientFillMode.RectangleVertical : GradientFillMode.RectangleHorizonal);
                    }
                }

                IntPtr bitmapHandle = bitmap.GetHbitmap();
                IntPtr brushHandle = SafeNativeMethods.CreatePatternBrush(bitmapHandle);
                SafeNativeMethods.DeleteObject(bitmapHandle);
                return brushHandle;
            }
        }

        /// <summary>
        /// Mixes the start and end colors.
        /// </summary>
        /// <param name="factor">The share of the end color, from 0 to 1.</param>
        /// <returns>The mixed color.</returns>
        private Color Mix(float factor)
        {
            return Color.FromArgb(
                startColor.R + (int)((endColor.R - startColor.R) * factor),
                startColor.G + (int)((endColor.G - startColor.G) * factor),
                startColor.B + (int)((endColor.B - startColor.B) * factor));
        }
    }
}
