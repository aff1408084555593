using System;
using Velrevik.Internal;

namespace Velrevik.Drawing
{
    /// <summary>
    /// A GDI brush, created when its handle is first asked for.
    /// </summary>
    public abstract class GdiBrush : IDisposable
    {
        /// <summary>The GDI brush handle.</summary>
        private IntPtr handle;

        /// <summary>
        /// Gets the GDI handle of the brush.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                if (handle == IntPtr.Zero)
                {
                    handle = CreateHandle();
                }
                return handle;
            }
        }

        /// <summary>
        /// Creates the GDI brush.
        /// </summary>
        /// <returns>The GDI brush handle.</returns>
        protected abstract IntPtr CreateHandle();

        /// <summary>
        /// Deletes the GDI brush; the next use of <see cref="Handle"/> creates it again.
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
