/*
 * Swaps in the wait cursor when built and puts the saved cursor back on the first explicit
 * Dispose; a later Dispose or the finalizer only marks it disposed.
 */
using System;
using System.Windows.Forms;

namespace Velrevik.Windows.Forms {
	/// <summary>
	/// Shows the wait cursor until disposed and then restores the previous cursor.
	/// </summary>
	public class WaitCursor : IDisposable {
		private bool disposed;
		private Cursor oldCursor;

		public WaitCursor() {
			oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
		}

		~WaitCursor() {
			Dispose(false);
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
					Cursor.Current = oldCursor;
				}
			}
			disposed = true;
		}
	}
}
