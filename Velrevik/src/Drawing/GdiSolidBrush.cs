using System;
using System.Drawing;
using Velrevik.Internal;

namespace Velrevik.Drawing
{
    /// <summary>
    /// A GDI brush of one color.
    /// </summary>
    public sealed class GdiSolidBrush : GdiBrush
    {
        /// <summary>The color of the brush.</summary>
        private Color color;

        /// <summary>
        /// Initializes a new brush of the specified color.
        /// </summary>
        /// <param name="color">The color of the brush.</param>
        public GdiSolidBrush(Color color)
        {
            this.color = color;
        }

        /// <summary>
        /// Creates the GDI brush.
        /// </summary>
        /// <returns>The GDI brush handle.</returns>
        protected override IntPtr CreateHandle()
        {
            return SafeNativeMethods.CreateSolidBrush(ColorTranslator.ToWin32(color));
        }
    }
}
