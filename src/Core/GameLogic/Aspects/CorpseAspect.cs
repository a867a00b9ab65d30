/*
 * Spawns death and morph visuals for the owner. It subscribes to the owner's death event and
 * pre-morph event. On death it spawns the particles, camera effect and corpse configured for the
 * corpse type. On pre-morph with a false flag it spawns the pre-morph particles and corpse. Both
 * paths return early unless SkipInvisible reports that the object is visible.
 */
using Core.Configs;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class CorpseAspect : BaseAspect, ICorpseAspect
    {
        private CorpseAspectConfig Config => GetConfig<CorpseAspectConfig>();

        public override void StartAspect()
        {
			// Requires an active IDeathAspect and an owner that implements IHasMorphing; otherwise
			// this line throws.
			Owner.GetActiveAspect<IDeathAspect>().OnDeath += OnDeath;
            ((IHasMorphing)Owner).OnPreMorph += OnPreMorph;
        }

        public override void Release()
        {
			Owner.GetActiveAspect<IDeathAspect>().OnDeath -= OnDeath;
            ((IHasMorphing)Owner).OnPreMorph -= OnPreMorph;
        }

        protected void OnDeath(IGameObject whoDead, IGameObject killer, CorpseType corpseType)
        {
            if (!SkipInvisible())
                return;

			// The death settings are looked up by corpse type, so each type can have its own
			// particles and corpse.
			SpawnParticles(Config.CorpseSettingsByType(corpseType).OnDeathParticlesObjects);
			ApplyCameraEffects();
			SpawnCorpse(Config.CorpseSettingsByType(corpseType).CorpseOptions);
        }

        protected void OnPreMorph(bool preMorph)
        {
            // Only a false flag spawns anything; a true flag returns at once.
            if(preMorph)
                return;

            if (!SkipInvisible())
                return;

            SpawnParticles(Config.ParticlesObjectsOnPreMorph);
            SpawnCorpse(Config.CorpseOptionsOnPreMorph);
        }

        /// <summary>
        /// Returns true only when the object is visible to fog of war, or has no fog aspect, and
        /// CameraSeeableController.IsSeeable also passes.
        /// </summary>
        private bool SkipInvisible()
        {
            var fogObject = Owner.GetActiveAspect<IFogOfWarActorAspect>();
            if (fogObject != null && !fogObject.IsVisible)
                return false;
            
            var fogOfWarObject = Owner.GetActiveAspect<IFogOfWarActorAspect>();
            if (fogOfWarObject != null && !fogOfWarObject.IsVisible)
                return false;

            if (!CameraSeeableController.IsSeeable(this))
                return false;
            
            return true;
        }

        private void SpawnParticles(OffsetedParticleObject[] ParticlesObjects)
        {
            // A null array spawns nothing. Null entries are logged and skipped so that the
            // remaining particles still spawn.
            if (ParticlesObjects == null)
                return;

            foreach (var objConfig in ParticlesObjects)
                {
                    if (objConfig == null)
                    {
                        Debug.LogErrorVisuals("in CorpseAspect some particles iss missed! object: " + name);
                        continue;
                    }

                    objConfig.CreateParticles(transform, Owner.UserId, Owner);
                }
        }

        private void SpawnCorpse(CorpseOptions corpseOptions)
        {
            corpseOptions.Create(Owner);
        }

        private void ApplyCameraEffects()
        {
            // Nothing happens when no camera effect is configured.
            Config.CameraMoveEffect?.StartNew(Owner.Position, transform.rotation, Owner);
        }
	}
}
