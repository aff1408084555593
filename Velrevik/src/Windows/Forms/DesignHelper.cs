using System.ComponentModel;

namespace Velrevik.Windows.Forms
{
    /// <summary>
    /// Tells whether code runs inside a forms designer.
    /// </summary>
    public static class DesignHelper
    {
        /// <summary>
        /// Gets a value indicating whether the code runs inside a forms designer.
        /// </summary>
        /// <value><c>true</c> inside a forms designer; <c>false</c> when the program runs.</value>
        public static bool DesignMode
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }
    }
}
