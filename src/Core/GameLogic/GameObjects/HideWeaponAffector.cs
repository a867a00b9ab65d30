/*
 * Affector that toggles its target's IGunVisualAspect.SwitchOffVisualWeapon, setting it to false
 * on start and to true on dispose.
 */
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
	public class HideWeaponAffector : BaseAffector<HideWeaponAffectorConfig>
	{
		private IGameObject Target;
		
		/// <summary>
		/// Leaves Target unset; start and dispose both dereference Target, so they need an instance
		/// built with the owner overload.
		/// </summary>
		public HideWeaponAffector(HideWeaponAffectorConfig config) : base(config) 
		{
		}
		
		public HideWeaponAffector(HideWeaponAffectorConfig config,IGameObject owner) : base(config) 
		{
			Target = owner;
		}

		protected override void CustomStart()
		{
			Target.GetActiveAspect<IGunVisualAspect>().SwitchOffVisualWeapon = false;
		}

		protected override void CustomUpdate()
		{
		}

		protected override void CustomDispose()
		{
			Target.GetActiveAspect<IGunVisualAspect>().SwitchOffVisualWeapon = true;
		}
	}
}
