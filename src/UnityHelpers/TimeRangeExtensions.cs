using System.Collections.Generic;
using UnityEngine;

namespace UnityHelpers {
	/// <summary>
	/// Time-range checks against Time.time for items with an optional EndTime. Items without an
	/// EndTime never count as ended.
	/// </summary>
	public static class TimeRangeExtensions {
		public static bool RemoveEnded<T>(this List<T> list) where T : IHasTimeRange {
			bool wasChanged = false;
			for (var i = 0; i < list.Count; i++) {
				// Removes items whose end is at or before now. The decrement revisits the index
				// the next item shifted into.
				if (list[i].EndTime.HasValue && (list[i].EndTime.Value <= Time.time)) {
					list.RemoveAt(i);
					i--;
					wasChanged = true;
				}
			}
			return wasChanged;
		}

		public static bool IsEnding<T>(this T element) where T : IHasTimeRangeWithFade {
			if (element != null) {
				if (element.EndTime.HasValue) {
					if (Time.time > element.EndTime.Value) {
						return true;
					}
					// Counts as ending when past the end or within HidingTime of it.
					if (element.EndTime.Value - Time.time <= element.HidingTime) {
						return true;
					}
				}
			}
			return false;
		}

		public static bool IsEnded<T>(this T element) where T : IHasTimeRangeWithFade {
			if (element != null) {
				if (element.EndTime.HasValue) {
					// Strictly after EndTime. At exact equality this is false, while RemoveEnded
					// already removes the item.
					if (Time.time > element.EndTime.Value) {
						return true;
					}
				}
			}
			return false;
		}

		public static float GetTimeRangeFadeFactor<T>(this T element) where T : IHasTimeRangeWithFade {
			if (element != null) {
				if (element.EndTime.HasValue) {
					if (Time.time > element.EndTime.Value) {
						return 0.0f;
					}
					var timeDelta = element.EndTime.Value - Time.time;
					if (timeDelta <= element.HidingTime) {
						// Fades out over the last HidingTime. For example, with EndTime 10,
						// HidingTime 2 and time 9, the factor is 0.5.
						return Mathf.Clamp01(timeDelta / element.HidingTime);
					}
				}

				// Otherwise the factor fades in over ShowingTime from StartTime and stays at 1
				// afterwards.
				if (Time.time > element.StartTime + element.ShowingTime) {
					return 1.0f;
				}
				return Mathf.Clamp01((Time.time - element.StartTime) / element.ShowingTime);
			}
			return 0.0f;
		}
	}
}
