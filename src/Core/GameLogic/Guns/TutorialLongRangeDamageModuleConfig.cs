/*
 * Editor asset that configures the tutorial ranged damage module and builds one per gun through
 * Create, passing itself as config.
 */
using UnityEngine;

namespace Core.GameLogic.Guns
{
	[CreateAssetMenu(fileName = "TutorialLongRangeDamageModuleConfig", menuName = "Configs/GunsConfigs/DamageModules/TutorialLongRange", order = 1)]
	[System.Serializable]
	public class TutorialLongRangeDamageModuleConfig : GunDamageModuleConfig
	{
		/// <summary>
		/// Half-angle of the spread: a value of 10 allows a total spread of 20 around the aimed
		/// direction.
		/// </summary>
		[Tooltip(" Угл разброса  по горизонтали. относительн напрпавления. т.е. это половина полного угла разброса.")]
		[SerializeField]
		public float SpreadAngle;

		public override GunDamageModule Create(IGun gun, Core.GameLogic.GameObjects.IGameObject owner, float damageModificator)
		{
			return new TutorialLongRangeDamageModule(this, gun, owner, damageModificator);
		}
	}
}
