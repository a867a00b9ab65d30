/*
 * One soft-to-hard band: soft above minSoft is divided by denominator, rounded up and added to
 * minHard.
 */
using UnityEngine;

namespace Core.ClientMigration.Math
{
	class PlayFabSoftToHardEntitesData
	{
		public int minSoft;
		public int maxSoft;
		public int minHard;
		public int maxHard;
		public float denominator;

		public int CalculateHardPrice(int elapsedSoft)
		{
			return Mathf.CeilToInt((elapsedSoft - minSoft) / denominator) + minHard;
		}
	}
}
