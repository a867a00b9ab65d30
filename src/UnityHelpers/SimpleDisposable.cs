using System;

namespace UnityHelpers {
	/// <summary>
	/// IDisposable that runs the given action on every Dispose call. With no action, Dispose does
	/// nothing.
	/// </summary>
	public class SimpleDisposable : IDisposable {
		private readonly Action dispose;

		public SimpleDisposable() : this(null) {
		}

		public SimpleDisposable(Action onDispose) {
			dispose = onDispose;
		}

		public void Dispose() {
			dispose?.Invoke();
		}
	}
}
