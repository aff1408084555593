using Velrevik.Drawing.Drawing2D;

namespace Velrevik.Drawing
{
	/// <summary>
	/// GDI mode used for vertical and horizontal gradients.
    /// <para>This enumeration supersedes the functionality of the enumerations GRADIENT_FILL_RECT_H and
    /// GRADIENT_FILL_RECT_V.</para>
	/// </summary>
	public enum GradientFillMode
	{
		/// <summary>Vertices 0 and 1 define a rectangle, and the color values provided for the vertices are linearly interpolated in the horizontal direction.</summary>
		RectangleHorizonal = 0,
		/// <summary>Vertices 0 and 1 define a rectangle, and the color values provided for the vertices are linearly interpolated in the vertical direction.</summary>
		RectangleVertical = 1,
	}
}
