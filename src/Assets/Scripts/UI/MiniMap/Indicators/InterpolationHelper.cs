/*
 * Smooths a moving position by replaying timestamped samples with a fixed delay. AddPoint stamps
 * each sample with Time.time. GetPosition advances a start/end pair through the queue until the
 * end sample is newer than the delay, then interpolates between the two.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
	public partial class InterpolationHelper
	{
		private readonly float timeOffset;

		public InterpolationHelper(Vector3 startPoint, float timeOffset = 0.35f)
		{
			this.points = new Queue<InterpolationPoint>(10);
			this.timeOffset = timeOffset;
			ResetStartPosition(startPoint);
		}

		public void ResetStartPosition(Vector3 startPoint)
		{
			points.Clear();
			end = start = new InterpolationPoint(startPoint, Time.time);
		}

		public void AddPoint(Vector3 position)
		{
			points.Enqueue(new InterpolationPoint(position, Time.time));
		}

		private bool NeedUpdateInterpolationPoints(float endPointTime)
		{
			return endPointTime < Time.time - this.timeOffset;
		}

		public Vector3 GetPosition()
		{
			UpdateInterpolationPoints();
			// Example: with a delay of 0.35, start at 10.0, end at 10.2 and the time now 10.45, t
			// = (10.1 - 10.0) / 0.2 = 0.5, which gives the midpoint. Epsilon keeps equal times
			// from dividing by zero. Vector3.Lerp clamps t, so once the queue runs dry the result
			// holds at end.
			var t = (Time.time - this.timeOffset - this.start.Time) / (this.end.Time - this.start.Time + Mathf.Epsilon);
			return Vector3.Lerp(this.start.Position, this.end.Position, t);
		}

		private void UpdateInterpolationPoints()
		{
			while (NeedUpdateInterpolationPoints(this.end.Time))
			{
				// When the queue is empty, end stays the latest sample even if it is older than
				// the delay.
				if (points.Count <= 0)
				{
					break;
				}

				start = this.end;
				end = this.points.Dequeue();
			}
		}
	}
}
