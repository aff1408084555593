using System.Drawing;

namespace Velrevik.Windows.Forms
{
    internal static class ControlPaint
	{
        /// <summary>ContentAlignment values aligned right. This is defined in the WinForms namespace as well, therefore a redefinition is needed.</summary>
        private const ContentAlignment anyRight = ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;
        /// <summary>ContentAlignment values aligned center. This is defined in the WinForms namespace as well, therefore a redefinition is needed.</summary>
        private const ContentAlignment anyCenter = ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter;

        internal static StringFormat StringFormatForAlignment(ContentAlignment align)
        {
            StringFormat format = new StringFormat();
            format.Alignment = ControlPaint.TranslateAlignment(align);

            return format;
        }

        internal static StringAlignment TranslateAlignment(ContentAlignment align)
        {
            if ((align & anyRight) != 0)
            {
                return StringAlignment.Far;
            }

            if ((align & anyCenter) != 0)
            {
                return StringAlignment.Center;
            }

            return StringAlignment.Near;
        }
	}
}
