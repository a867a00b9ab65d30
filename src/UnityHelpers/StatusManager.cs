using System;
using System.Collections.Generic;
using System.Linq;
using Core;

namespace UnityHelpers {
	/// <summary>
	/// Holds a current status of type T. SetStatus logs the change, updates Status, runs the
	/// handlers registered for the new status and then OnChange. An exception from either is caught
	/// and logged, so a throwing status handler also skips OnChange.
	/// </summary>
	public class StatusManager <T> where T : struct, IComparable, IFormattable, IConvertible {
		public T Status { get; protected set; }

		public event Action<T> OnChange;

		private readonly Dictionary<T, Action> statusEventHandlers = new Dictionary<T, Action>();

		public StatusManager(T initialStatus) {
			Status = initialStatus;
			// Only enum types get a dictionary entry per value. For other T, registering or
			// triggering throws KeyNotFoundException.
			if (!typeof(T).IsEnum) {
				return;
			}
			foreach (var status in Enum.GetValues(typeof(T))) {
				statusEventHandlers[(T)status] = null;
			}
		}

		public bool IsStatus(T checkStatus) {
			return Status.Equals(checkStatus);
		}

		public void SetStatus(T newStatus) {
			// Setting the same status is a no-op and raises nothing.
			if (Status.Equals(newStatus)) {
				return;
			}
			Debug.LogGameStates($"StatusManager - Change from: {Status} to: {newStatus}");
			// Status is updated before handlers run, so they observe the new value.
			Status = newStatus;
			try {
				TriggerServerStatusEventHandlers(newStatus);
				OnChange?.Invoke(newStatus);
			} catch (Exception e) {
				Debug.LogErrorGameStates($"Error StatusManager: {e}");
			}
		}

		public void RegisterServerEventHandler(T eventType, Action eventHandler) {
			// A handler is added at most once per status.
			if (statusEventHandlers[eventType] == null || !(statusEventHandlers[eventType].GetInvocationList().Contains(eventHandler))) {
				statusEventHandlers[eventType] += eventHandler;
			}
		}

		public void UnregisterServerEventHandler(T eventType, Action eventHandler) {
			if (statusEventHandlers[eventType] != null) {
				statusEventHandlers[eventType] -= eventHandler;
			}
		}

		private void TriggerServerStatusEventHandlers(T eventType) {
			if (statusEventHandlers[eventType] != null) {
				statusEventHandlers[eventType]();
			}
		}
	}
}
