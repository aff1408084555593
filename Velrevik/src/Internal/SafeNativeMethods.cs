/*
 * Declares the device's GDI entry points in coredll.dll as platform calls, with the structures
 * they take coming from NativeMethods. The create calls return GDI handles that the caller owns:
 * GdiPen, GdiSolidBrush and GdiLinearGradientBrush create pens and brushes here and free them with
 * DeleteObject, which also frees the gradient's bitmap once CreatePatternBrush has used it.
 */
using System;
using System.Runtime.InteropServices;
using Velrevik.Drawing;

namespace Velrevik.Internal
{
    /// <summary>
    /// The GDI calls of the device (coredll.dll).
    /// </summary>
    internal static class SafeNativeMethods
    {
        /// <summary>
        /// Every entry point binds to this one module, so the name must be the device's module that
        /// exports GDI.
        /// </summary>
        private const string GdiDll = "coredll.dll";

        [DllImport(GdiDll)]
        internal static extern IntPtr CreatePen(int fnPenStyle, int nWidth, int crColor);

        [DllImport(GdiDll)]
        internal static extern IntPtr CreateSolidBrush(int crColor);

        [DllImport(GdiDll)]
        internal static extern IntPtr CreatePatternBrush(IntPtr hbmp);

        [DllImport(GdiDll)]
        internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport(GdiDll)]
        internal static extern bool DeleteObject(IntPtr hObject);

        [DllImport(GdiDll)]
        internal static extern int GetBkMode(IntPtr hdc);

        [DllImport(GdiDll)]
        internal static extern int SetBkMode(IntPtr hdc, int iBkMode);

        [DllImport(GdiDll)]
        internal static extern bool RoundRect(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidth, int nHeight);

        [DllImport(GdiDll)]
        internal static extern bool SetViewportOrgEx(IntPtr hdc, int x, int y, out NativeMethods.POINT lpPoint);

        /// <summary>
        /// CharSet.Unicode marshals the string as UTF-16, and with CalcRect in uFormat the call
        /// measures the text into lpRect instead of drawing it.
        /// </summary>
        [DllImport(GdiDll, CharSet = CharSet.Unicode)]
        internal static extern int DrawText(IntPtr hdc, string lpString, int nCount, ref NativeMethods.RECT lpRect, uint uFormat);

        [DllImport(GdiDll)]
        internal static extern bool GradientFill(IntPtr hdc, NativeMethods.TRIVERTEX[] pVertex, int dwNumVertex, NativeMethods.GRADIENT_RECT[] pMesh, int dwNumMesh, GradientFillMode dwMode);
    }
}
