using System;

namespace UnityHelpers {
	/// <summary>
	/// IDisposable whose only effect is to record that Dispose ran.
	/// </summary>
	public class DisposeFlag : IDisposable {
		public bool IsDisposed { get; private set; }

		public void Dispose() {
			IsDisposed = true;
		}
	}
}
