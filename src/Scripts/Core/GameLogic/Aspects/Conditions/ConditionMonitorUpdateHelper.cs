using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
	/// <summary>
	/// Calls the subscribed condition checks once a frame. The helper lives on its own object,
	/// made on first use and kept across scenes.
	/// </summary>
	public class ConditionMonitorUpdateHelper : MonoBehaviour
	{
		private static ConditionMonitorUpdateHelper helper;

		private readonly List<KeyValuePair<object, Action>> subscriptions = new List<KeyValuePair<object, Action>>();

		public static ConditionMonitorUpdateHelper GetHelper()
		{
			if (helper == null)
			{
				var helperObject = new GameObject(nameof(ConditionMonitorUpdateHelper));
				DontDestroyOnLoad(helperObject);
				helper = helperObject.AddComponent<ConditionMonitorUpdateHelper>();
			}

			return helper;
		}

		/// <summary>
		/// The owner (the monitor) and the callback together name the subscription for Unsubscribe.
		/// </summary>
		public void Subscribe(Action onUpdate, object owner)
		{
			subscriptions.Add(new KeyValuePair<object, Action>(owner, onUpdate));
		}

		public void Unsubscribe(Action onUpdate, object owner)
		{
			subscriptions.RemoveAll(s => s.Key == owner && s.Value == onUpdate);
		}

		private void Update()
		{
			// A callback may subscribe or unsubscribe, so the list is copied first; one that was
			// removed during this pass is not called.
			foreach (var subscription in subscriptions.ToArray())
			{
				if (subscriptions.Contains(subscription))
				{
					subscription.Value();
				}
			}
		}
	}
}
