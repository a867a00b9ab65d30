/*
 * Editor asset configuring the tutorial sword damage module; Create builds one module per gun and
 * owner, passing this config along.
 */
using ClientSideTutorials.Scripts.Tutorial;
using Core.ComplexValue;
using Core.Configs.TargetingSystem;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using UnityEngine;

namespace Core.GameLogic.Guns
{
	[CreateAssetMenu(fileName = "TutorialSwordDamageModuleConfig", menuName = "Configs/GunsConfigs/DamageModules/TutorialSwordDamageModuleConfig", order = 1)]
	[System.Serializable]
	public class TutorialSwordDamageModuleConfig : GunDamageModuleConfig
	{
		/// <summary>
		/// Largest angle between the owner's facing and a target, as measured by GunsHelper, at
		/// which the target is still hit; a larger angle skips it.
		/// </summary>
		[SerializeField]
		public float DamageAngle;

		public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
		{
			return new TutorialSwordDamageModule(this, gun, owner, damageModificator);
		}
	}
}
