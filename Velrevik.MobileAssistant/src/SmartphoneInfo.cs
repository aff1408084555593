namespace Velrevik.MobileAssistant
{
    #region Platform definition for mobile environment
    /// <summary>
    /// Possible Platform
    /// </summary>
    public enum Platform
    {
        /// <summary>
        /// PocketPC
        /// </summary>
        PocketPC,
        /// <summary>
        /// Windows CE
        /// </summary>
        WindowsCE,
        /// <summary>
        /// Smartphone
        /// </summary>
        Smartphone,
        /// <summary>
        /// Win 32 NT
        /// </summary>
        Win32NT,
        /// <summary>
        /// Win32 S
        /// </summary>
        Win32S,
        /// <summary>
        /// Win32 Windows
        /// </summary>
        Win32Windows,
        /// <summary>
        /// Unknown platform
        /// </summary>
        Unknown
    }

    /// <summary>
    /// Possible screen types
    /// </summary>
    public enum ScreenType
    {
        /// <summary>
        /// Portrait screen
        /// </summary>
        Portrait,
        /// <summary>
        /// Landscape screen
        /// </summary>
        Landscape,
        /// <summary>
        /// Square screen
        /// </summary>
        Square
}
    #endregion
}
