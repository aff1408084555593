using System.Windows.Forms;

namespace Velrevik.Windows.Forms
{
    /// <summary>
    /// Represents a form whose background (color and <see cref="System.Windows.Forms.Control.BackgroundImage"/>)
    /// its child controls can paint behind them.
    /// </summary>
    public class Form : System.Windows.Forms.Form, IPaintControl
    {
        #region IPaintControl Members

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        public void InvokePaint(PaintEventArgs e)
        {
            OnPaint(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.PaintBackground"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains information about the control to paint.</param>
        public void InvokePaintBackground(PaintEventArgs e)
        {
            OnPaintBackground(e);
        }

        #endregion
    }
}
