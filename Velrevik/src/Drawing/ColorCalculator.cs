using System.Drawing;

namespace Velrevik.Drawing
{
    /// <summary>
    /// Calculates colors derived from other colors.
    /// </summary>
    public static class ColorCalculator
    {
        /// <summary>
        /// Specifies how a luminance change is applied.
        /// </summary>
        public enum Mode
        {
            /// <summary>The change is in tenths of a percent of the distance to white (positive) or black (negative).</summary>
            Relative
        }

        /// <summary>
        /// Changes the luminance of a color.
        /// </summary>
        /// <param name="color">The color to change.</param>
        /// <param name="n">The change in tenths of a percent: 1000 gives white, -1000 black.</param>
        /// <param name="mode">How the change is applied.</param>
        /// <returns>The color with the changed luminance.</returns>
        public static Color AdjustLuminance(Color color, int n, Mode mode)
        {
            ColorHls hls = ColorTranslator.ToHls(color);
            int l = n > 0
                ? hls.L + (ColorConstants.HlsMax - hls.L) * n / 1000
                : hls.L + hls.L * n / 1000;

            return ColorTranslator.FromHls(new ColorHls(hls.H, l, hls.S));
        }
    }
}
