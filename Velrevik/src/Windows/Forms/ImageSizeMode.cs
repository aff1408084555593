namespace Velrevik.Windows.Forms
{
    /// <summary>
    /// Specifies how an image is positioned within an <see cref="ImagePanel"/>.
    /// </summary>
    public enum ImageSizeMode
    {
        /// <summary>The image is stretched or shrunk to fit the size of the panel.</summary>
        StretchImage,
        /// <summary>The image is displayed in the center of the panel.</summary>
        CenterImage,
        /// <summary>The image is sized proportionally to fit the panel.</summary>
        Zoom
    }
}
