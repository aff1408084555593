using System.Windows.Forms;

namespace Velrevik.Windows.Forms
{
    /// <summary>
    /// A control whose painting can be invoked by its children, so that they can draw the parent's
    /// background behind them.
    /// </summary>
    public interface IPaintControl
    {
        /// <summary>
        /// Raises the Paint event of the control.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        void InvokePaint(PaintEventArgs e);

        /// <summary>
        /// Raises the PaintBackground event of the control.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains information about the control to paint.</param>
        void InvokePaintBackground(PaintEventArgs e);
    }
}
