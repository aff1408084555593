namespace Velrevik.Drawing
{
    /// <summary>
    /// Represents a color as hue, luminance and saturation, each from 0 to 240 (<see cref="ColorConstants.HlsMax"/>).
    /// </summary>
    public sealed class ColorHls
    {
        /// <summary>The hue.</summary>
        private int h;
        /// <summary>The luminance.</summary>
        private int l;
        /// <summary>The saturation.</summary>
        private int s;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorHls"/> class.
        /// </summary>
        /// <param name="h">The hue.</param>
        /// <param name="l">The luminance.</param>
        /// <param name="s">The saturation.</param>
        public ColorHls(int h, int l, int s)
        {
            this.h = h;
            this.l = l;
            this.s = s;
        }

        /// <summary>Gets the hue.</summary>
        public int H
        {
            get { return h; }
        }

        /// <summary>Gets the luminance.</summary>
        public int L
        {
            get { return l; }
        }

        /// <summary>Gets the saturation.</summary>
        public int S
        {
            get { return s; }
        }
    }
}
