namespace Velrevik.Drawing.Drawing2D
{
    /// <summary>
    /// Specifies the direction of a linear gradient.
    /// </summary>
    public enum LinearGradientMode
    {
        /// <summary>Specifies a gradient from left to right.</summary>
        Horizontal,
        /// <summary>Specifies a gradient from top to bottom.</summary>
        Vertical
    }
}
