namespace Velrevik.Windows.Forms
{
    /// <summary>
    /// Specifies how a button draws its background.
    /// </summary>
    public enum DrawingStyle
    {
        /// <summary>A vertical gradient from the top to the bottom back color.</summary>
        VerticalGradientFlat,
        /// <summary>A vertical gradient with a blend that gives a raised look.</summary>
        VerticalGradient3D,
        /// <summary>A flat fill with the normal back color.</summary>
        Velrevik
    }
}
