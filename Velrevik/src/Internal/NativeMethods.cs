using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Velrevik.Internal
{
    /// <summary>
    /// The structures and constants of the GDI calls in <see cref="SafeNativeMethods"/>.
    /// </summary>
    internal static class NativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        internal struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        [Flags]
        internal enum DrawTextFlags : uint
        {
            Top = 0x0000,
            Left = 0x0000,
            WordBreak = 0x0010,
            CalcRect = 0x0400
        }

        /// <summary>A vertex of a gradient fill: its position and color, each color channel in 16 bits.</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct TRIVERTEX
        {
            public int x;
            public int y;
            public ushort Red;
            public ushort Green;
            public ushort Blue;
            public ushort Alpha;

            public TRIVERTEX(int x, int y, Color color)
            {
                this.x = x;
                this.y = y;
                Red = (ushort)(color.R << 8);
                Green = (ushort)(color.G << 8);
                Blue = (ushort)(color.B << 8);
                Alpha = (ushort)(color.A << 8);
            }
        }

        /// <summary>The indexes of the upper left and lower right vertices of a gradient rectangle.</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct GRADIENT_RECT
        {
            public uint UpperLeft;
            public uint LowerRight;
        }
    }
}
