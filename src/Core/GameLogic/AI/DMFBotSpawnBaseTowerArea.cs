/*
 * A BotsSpawnTowerArea subtype with no added members, so only its type sets it apart from the
 * base.
 */
namespace Core.GameLogic.AI
{
	public class DMFBotSpawnBaseTowerArea : BotsSpawnTowerArea
	{
	}
}
