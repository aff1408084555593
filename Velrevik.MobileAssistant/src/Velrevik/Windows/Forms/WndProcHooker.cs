/*
 * Hands a control's window messages to a callback before the control's own window procedure; a
 * message the callback marks handled takes the callback's result and goes no further.
 * WM_ACTIVATE carries in lParam, as on the device, the other window of this program that takes or
 * gives up the activation, and zero when it is another program's: Mono's Windows Forms always
 * sends zero there, so the hook notes the program's active form when the control is deactivated.
 * The window manager also passes the activation through no window at all, for a moment, when a
 * window maps or when a dialog of this program closes before it was activated: an activation that
 * follows the deactivation this closely carries the control's own window, as no other program came
 * between.
 */
using System;
using System.Windows.Forms;

namespace Velrevik.Windows.Forms {
	/// <summary>
	/// Hooks the window procedure of a control.
	/// </summary>
	public static class WndProcHooker {
		public delegate void WndProcCallback(ref Microsoft.WindowsCE.Forms.Message m, ref bool handled);

		/// <summary>
		/// Calls the callback for each message that the control's window receives from now on.
		/// </summary>
		public static void HookWindowProc(Control ctl, WndProcCallback callback) {
			new HookedWindow(ctl, callback);
		}

		private class HookedWindow : NativeWindow {
			private const int WM_ACTIVATE = 0x0006;
			private WndProcCallback callback;
			private static readonly TimeSpan passage = TimeSpan.FromMilliseconds(500);
			private IntPtr otherWindow = IntPtr.Zero;
			private DateTime deactivated = DateTime.MinValue;

			public HookedWindow(Control ctl, WndProcCallback callback) {
				this.callback = callback;
				AssignHandle(ctl.Handle);
				ctl.HandleDestroyed += delegate { ReleaseHandle(); };
			}

			protected override void WndProc(ref System.Windows.Forms.Message m) {
				if (m.Msg == WM_ACTIVATE && m.LParam == IntPtr.Zero) {
					System.Windows.Forms.Form activeForm = System.Windows.Forms.Form.ActiveForm;
					if (m.WParam == IntPtr.Zero) {
						if (activeForm != null)
							otherWindow = activeForm.Handle;
						deactivated = DateTime.UtcNow;
					} else if (otherWindow == IntPtr.Zero && DateTime.UtcNow - deactivated < passage) {
						otherWindow = m.HWnd;
					}
					m.LParam = otherWindow;
					if (m.WParam != IntPtr.Zero) {
						otherWindow = IntPtr.Zero;
						deactivated = DateTime.MinValue;
					}
				}
				Microsoft.WindowsCE.Forms.Message msg = Microsoft.WindowsCE.Forms.Message.Create(m.HWnd, m.Msg, m.WParam, m.LParam);
				bool handled = false;
				callback(ref msg, ref handled);
				if (handled)
					m.Result = msg.Result;
				else
					base.WndProc(ref m);
			}
		}
	}
}
