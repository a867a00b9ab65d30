/*
 * An asset that can be created from the editor's Create menu and pairs the
 * IPlayersAffectorsVisualAspect interface with its PlayersAffectorsVisualAspect implementation
 * through AspectConfigBase.
 */
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Assets.Scripts.UI.AffectorsVisual
{
	[CreateAssetMenu(fileName = "PlayersAffectorsVisualAspectConfig",
		menuName = "Configs/AspectConfigs/VisualAspectConfigs/PlayersAffectorsVisualAspectConfig")]
	[System.Serializable]
	public class PlayersAffectorsVisualAspectConfig : AspectConfigBase<IPlayersAffectorsVisualAspect, PlayersAffectorsVisualAspect>
	{

	}
}
