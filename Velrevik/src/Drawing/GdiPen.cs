using System;
using System.Drawing;
using Velrevik.Internal;

namespace Velrevik.Drawing
{
    /// <summary>
    /// A solid GDI pen.
    /// </summary>
    public sealed class GdiPen : IDisposable
    {
        /// <summary>The GDI pen handle.</summary>
        private IntPtr handle;

        /// <summary>
        /// Initializes a new pen of width 1 with the specified color.
        /// </summary>
        /// <param name="color">The color of the pen.</param>
        public GdiPen(Color color) : this(color, 1)
        {
        }

        /// <summary>
        /// Initializes a new pen with the specified color and width.
        /// </summary>
        /// <param name="color">The color of the pen.</param>
        /// <param name="width">The width of the pen in pixels.</param>
        public GdiPen(Color color, int width)
        {
            // PS_SOLID is 0.
            handle = SafeNativeMethods.CreatePen(0, width, ColorTranslator.ToWin32(color));
        }

        /// <summary>
        /// Gets the GDI handle of the pen.
        /// </summary>
        public IntPtr Handle
        {
            get { return handle; }
        }

        /// <summary>
        /// Deletes the GDI pen.
        /// </summary>
        public void Dispose()
        {
            if (handle != IntPtr.Zero)
            {
                SafeNativeMethods.DeleteObject(handle);
                handle = IntPtr.Zero;
            }
        }
    }
}
