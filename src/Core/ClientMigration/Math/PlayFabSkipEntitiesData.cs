/*
 * Holds the two price-band tables that SkipsEntitiesMathHelper loads from title data.
 */
namespace Core.ClientMigration.Math
{
	class PlayFabSkipEntitiesData
	{
		public PlayFabTimeCostsInfo[] skipTimesCosts;
		public PlayFabSoftToHardEntitesData[] softToHardCosts;
	}
}
