using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using Velrevik.Properties;
namespace Velrevik.Drawing
{
    /// <summary>
    /// Translates colors to and from GDI and HTML color values.
    /// </summary>
    public static class ColorTranslator
    {
        /// <summary>Specifies the number of places to shift left/right for correct positioning for Win32 color.</summary>
        private const int win32BlueShift = 16;
        /// <summary>Specifies the number of places to shift left/right for correct positioning for Win32 color.</summary>
        private const int win32GreenShift = 8;

        /// <summary>Specifies the number of places to shift left/right for correct positioning for HTML color.</summary>
        private const int htmlRedShift = 16;
        /// <summary>Specifies the number of places to shift left/right for correct positioning for HTML color.</summary>
        private const int htmlGreenShift = 8;

        /// <summary>
        /// Translates the specified <see cref="Color"/> to an integer (BGR) value.
        /// </summary>
        /// <param name="color">The <see cref="Color"/> to be translated.</param>
        /// <returns>The integer representation of the <see cref="Color"/> (OLE color format).</returns>
        /// <example>Setting the background color of a Win32 monochrome bitmap using ColorTranslator.ToWin32:
        /// <code>
        /// Private Win32Color As Integer = ColorTranslator.ToWin32(Color.FromArgb(255, 128, 64, 32))
        /// ... [This statement uses the Win32 SetBkColor API function to set the background color]
        /// SetBkColor (MemoryDC, Win32Color)
        /// </code>
        /// </example>
        public static int ToWin32(Color color)
        {
            return color.R | (color.G << win32GreenShift) | (color.B << win32BlueShift);
        }

        /// <summary>
        /// Translates the specified win32 RGB value to a <see cref="Color"/> structure.
        /// </summary>
        /// <param name="win32Color">The color to be translated.</param>
        /// <returns>The <see cref="Color"/> structure representing the Win32 color.</returns>
        public static Color FromWin32(int win32Color)
        {
            return Color.FromArgb(win32Color & 0xFF, (win32Color >> win32GreenShift) & 0xFF, (win32Color >> win32BlueShift) & 0xFF);
        }

        /// <summary>
        /// Translates the specified <see cref="Color"/> to an HTML string color representation.
        /// </summary>
        /// <param name="c">The <see cref="Color"/> to be translated.</param>
        /// <returns>The HTML string representation of the <see cref="Color"/>.</returns>
        /// <example>Getting the HTML coded string representation of the color.
        /// <code>
        /// Dim HexColor As String = ColorTranslator.ToHtml [Color.Black]
        /// ... [The value of HexColor is now "#000000"]
        /// </code>
        /// </example>
        public static string ToHtml(Color c)
        {
            return String.Format(CultureInfo.InvariantCulture, "#{0:X6}", (c.R << htmlRedShift) + (c.G << htmlGreenShift) + c.B);
        }

        /// <summary>
        /// Translates the specified HTML color representation to a <see cref="Color"/> structure.
        /// </summary>
        /// <param name="htmlColor">The HTML color to be translated.</param>
        /// <returns>The <see cref="Color"/> structure represented by the HTML color.</returns>
        /// <exception cref="ArgumentException">The HTML color is an empty string or names a color that is not a predefined color.</exception>
        public static Color FromHtml(String htmlColor)
        {
            Color c = Color.Empty;

            if (htmlColor != null && htmlColor.Length != 0)
            {
                // Parse the "#RRGGBB" and "#RGB" forms
                if (htmlColor[0] == '#' && (htmlColor.Length == 7 || htmlColor.Length == 4))
                {
                    if (htmlColor.Length == 7)
                    {
                        c = Color.FromArgb(
                            Convert.ToInt32(htmlColor.Substring(1, 2), 16), 
                            Convert.ToInt32(htmlColor.Substring(3, 2), 16), 
                            Convert.ToInt32(htmlColor.Substring(5, 2), 16));
                    }
                    else
                    {
                        String r = Char.ToString(htmlColor[1]);
                        String g = Char.ToString(htmlColor[2]);
                        String b = Char.ToString(htmlColor[3]);
                        
                        c = Color.FromArgb(
                            Convert.ToInt32(r + r, 16), 
                            Convert.ToInt32(g + g, 16), 
                            Convert.ToInt32(b + b, 16));
                    }
                }
            }

            if (c.IsEmpty)
            {
                try
                {
                    c = (Color)typeof(Color).GetProperty(htmlColor, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase).GetValue(null, null);
                }
                catch
                {
                    throw new ArgumentException(Resources.ColorTranslatorFromHtmlFailedException);
                }
            }

            return c;
        }

        /// <summary>
        /// Translates the specified hue/saturation/luminance (HLS) color to an RGB color.
        /// </summary>
        /// <param name="color">The color to translate.</param>
        /// <returns>The RGB representation of the color.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="color"/> is <c>null</c>.</exception> 
        public static Color FromHls(ColorHls color)
        {
            if (color == null)
            {
                throw new ArgumentNullException("color");
            }

            int r = 0, g = 0, b = 0;
            if (color.L != 0)
            {
                if (color.S == 0)
                {
                    int rgb = color.L * ColorConstants.RgbMax / ColorConstants.HlsMax;
                    b = g = r = rgb;
                }
                else
                {
                    int mid1, mid2;

                    int l = color.L;
                    int s = color.S;
                    int h = color.H;

                    if (l <= (ColorConstants.HlsMax / 2))
                    {
                        mid2 = (l * (ColorConstants.HlsMax + s) + (ColorConstants.HlsMax / 2)) / ColorConstants.HlsMax;
                    }
                    else
                    {
                        mid2 = l + s - ((l * s) + (ColorConstants.HlsMax / 2)) / ColorConstants.HlsMax;
                    }

                    mid1 = 2 * l - mid2;

                       r = (HueToRgb(mid1, mid2, (ushort)(h + (ColorConstants.HlsMax / 3))) * ColorConstants.RgbMax + (ColorConstants.HlsMax / 2)) / ColorConstants.HlsMax;
                       g = (HueToRgb(mid1, mid2, h) * ColorConstants.RgbMax + (ColorConstants.HlsMax / 2)) / ColorConstants.HlsMax;
                       b = (HueToRgb(mid1, mid2, (ushort)(h - (ColorConstants.HlsMax / 3))) * ColorConstants.RgbMax + (ColorConstants.HlsMax / 2)) / ColorConstants.HlsMax;
                }
            }

            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Translates the specified RGB color to hue/saturation/luminance (HLS) color.
        /// </summary>
        /// <param name="color">The color to translate.</param>
        /// <returns>The HLS representation of the color.</returns>
        public static ColorHls ToHls(Color color)
        {
            int r = color.R;
            int g = color.G;
            int b = color.B;
            int max = Math.Max(Math.Max(r, g), b);
            int min = Math.Min(Math.Min(r, g), b);
            int sum = max + min;

            int l = (sum * ColorConstants.HlsMax) / (2 * ColorConstants.RgbMax);
            int s, h;

            int delta = max - min;

            if (delta == 0)
            {
                h = 0;
                s = 0;
            }
            else
            {
                if (l <= (ColorConstants.HlsMax / 2))
                {
                    s = ((delta * ColorConstants.HlsMax) + (sum / 2)) / sum;
                }
                else
                {
                    s = (delta * ColorConstants.HlsMax + (2 * ColorConstants.RgbMax - sum) / 2) / (2 * ColorConstants.RgbMax - sum);
                }

                int rDelta = (((max - r) * (ColorConstants.HlsMax / 6)) + (delta / 2)) / delta;
                int gDelta = (((max - g) * (ColorConstants.HlsMax / 6)) + (delta / 2)) / delta;
                int bDelta = (((max - b) * (ColorConstants.HlsMax / 6)) + (delta / 2)) / delta;

                if (r == max)
                {
                    h = bDelta - gDelta;
                }
                else if (g == max)
                {
                    h = (ColorConstants.HlsMax / 3) + rDelta - bDelta;
                }
                else
                {
                    h = ((2 * ColorConstants.HlsMax) / 3) + gDelta - rDelta;
                }

                if (h < 0)
                {
                    h += ColorConstants.HlsMax;
                }
                if (h > ColorConstants.HlsMax)
                {
                    h -= ColorConstants.HlsMax;
                }
            }

            return new ColorHls(h, l, s);
        }

        private static int HueToRgb(int n1, int n2, int hue)
        {
            if (hue > ColorConstants.HlsMax)
            {
                hue -= ColorConstants.HlsMax;
            }
            if (hue < (ColorConstants.HlsMax / 6))
            {
                return n1 + ((n2 - n1) * hue + (ColorConstants.HlsMax / 12)) / (ColorConstants.HlsMax / 6);
            }
            if (hue < (ColorConstants.HlsMax / 2))
            {
                return n2;
            }
            if (hue < ((ColorConstants.HlsMax * 2) / 3))
            {
                return n1 + ((n2 - n1) * (((ColorConstants.HlsMax * 2) / 3) - hue) + (ColorConstants.HlsMax / 12)) / (ColorConstants.HlsMax / 6);
            }
            return n1;
        }
    }

    /// <summary>
    /// Specifies the mode that determines how colors are blended.
    /// </summary>
    public enum BackgroundMode
    {
        /// <summary>Background remains untouched.</summary>
        Transparent = 1,
        /// <summary>Background is filled with the current background color before the text, hatched brush, or pen is drawn.</summary>
        Opaque = 2
    }

    static class ColorConstants
    {
        public const int HlsMax = 240;
        public const int RgbMax = 255;
    }
}
