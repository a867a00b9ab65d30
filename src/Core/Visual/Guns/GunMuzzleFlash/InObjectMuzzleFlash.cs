/*
 * Overrides the base hook that adds each muzzle-flash particle to the hierarchy, making it a child
 * of the Owner's visual root transform.
 */
using Core.GameLogic.Guns;
using Core.Visual.Guns.GunMuzzleFlash;
using Core.Visual.Particles;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public class InObjectMuzzleFlash : GunMuzzleFlashBase
    {
        public InObjectMuzzleFlash(GunVisualObject gun, InObjectMuzzleFlashConfig config) : base(gun, config)
        {
        }

        protected override void AddParticleToHierarchy(IParticleObject particle)
        {
            // The cast throws InvalidCastException if the particle does not implement
            // IVisualTransform.
            Owner.VisualRootTransform.AddChild((IVisualTransform)particle, null, true);
        }
    }
}
