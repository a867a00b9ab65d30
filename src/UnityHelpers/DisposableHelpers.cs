/*
 * Combines disposables into one whose Dispose disposes `first` and then each array entry in order,
 * skipping null entries.
 */
using System;

namespace UnityHelpers {
	public static class DisposableHelpers {
		public static IDisposable Append(this IDisposable first, IDisposable second) {
			return first.Append(new[] {second});
		}

		public static IDisposable Append(this IDisposable first, IDisposable[] list) {
			return new SimpleDisposable(() => {
				first?.Dispose();
				foreach (var disposable in list) {
					disposable?.Dispose();
				}
			});
		}
	}
}
