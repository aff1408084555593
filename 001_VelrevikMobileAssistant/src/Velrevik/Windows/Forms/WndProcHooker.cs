/*
 * Hands a control's window messages to a callback before the control's own window procedure; a
 * message the callback marks handled takes the callback's result and goes no further.
 */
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
			private WndProcCallback callback;

			public HookedWindow(Control ctl, WndProcCallback callback) {
				this.callback = callback;
				AssignHandle(ctl.Handle);
				ctl.HandleDestroyed += delegate { ReleaseHandle(); };
			}

			protected override void WndProc(ref System.Windows.Forms.Message m) {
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
