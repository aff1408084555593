namespace Velrevik.Windows.Forms
{
    /// <summary>
    /// Specifies the state of a button.
    /// </summary>
    public enum ControlState
    {
        /// <summary>The button is up.</summary>
        Normal,
        /// <summary>The button is pressed.</summary>
        Pressed
    }
}
