/*
 * One time-to-cost band: for example minTime 60, denominator 30, minCost 1 and time 100 give
 * ceil(1.33) + 1 = 3.
 */
using UnityEngine;

namespace Core.ClientMigration.Math
{
	class PlayFabTimeCostsInfo
	{
		public int minTime;
		public int maxTime;
		public int minCost;
		public int maxCost;
		public float denominator;

		public int CalculatePrice(int time)
		{
			return Mathf.CeilToInt((time - minTime) / denominator) + minCost;
		}
	}
}
