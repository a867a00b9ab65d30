/*
 * Drives the visual side of skill casts: particles, special animations, sounds and the
 * weapon-visibility flag. Once all aspects start, it subscribes to the cast-skills aspect's
 * state-change event. It keeps one record per skill holding the current and previous state, so
 * each handler can react both to entering Casting and to leaving it. OnSkillStateChange runs the
 * four handlers in a fixed order and copies the current state into the previous one only
 * afterwards. Looping cast sounds are stored in those records and disposed on Release.
 */
using System;
using System.Collections.Generic;
using Core.FogOfWar;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Configures;
using Core.GameLogic.GameObjects;
using Core.Visual;
using Core.Visual.Particles;
using UnityEngine;
using UnityHelpers;

namespace Core.GameLogic.Aspects
{
    public class SkillVisualAspect : BaseAspect, ISkillVisualAspect
    {
        /// <summary>
        /// Starting value of Layer, which every sound played here uses.
        /// </summary>
        private const string LAYER_EFFECTS_SKILL = "Effects.Skill";

        public override void AllAspectsStarted()
        {
            var castSkillsAspect = Owner.GetActiveAspect<ICastSkillsAspect>();
            // Requires the owner to have an active cast-skills aspect.
            castSkillsAspect.OnSkillStateChange += OnSkillStateChange;
        }

        public override void Release()
        {
            var castSkillsAspect = Owner.GetActiveAspect<ICastSkillsAspect>();
            castSkillsAspect.OnSkillStateChange -= OnSkillStateChange;

            // Stops the loop sounds of skills still casting before the records are dropped.
            foreach (var item in visualStates.Values)
            {
                item.CastProccessSound?.Dispose();
            }

            visualStates.Clear();
        }

        private string Layer { get; set; } = LAYER_EFFECTS_SKILL;
        /// <summary>
        /// Holds one record per skill, created on that skill's first state change that has a visual
        /// config and kept until Release.
        /// </summary>
        private readonly Dictionary<ISkill, SkillVisualState> visualStates = new Dictionary<ISkill, SkillVisualState>();

        protected void OnSkillStateChange(ISkill skill, SkillState state)
        {
            // Skills without a visual config get no record and no effects.
            if (skill.Config.VisualConfig == null)
            {
                return;
            }
            if (!visualStates.ContainsKey(skill))
            {
                // A new record starts with previous state NotReady, so a first event already in
                // Casting is handled as a cast start, not a cast end.
                visualStates.Add(skill, new SkillVisualState()
                {
                    VisualConfig = skill.Config.VisualConfig,
                    CurrentState = skill.State,
                    PreviusState = SkillState.NotReady
                });
            }

            var visualState = visualStates[skill];
            // Reads the skill's own State rather than the state argument of the event.
            visualState.CurrentState = skill.State;

            CastParticles(visualState);
            CastAnimations(visualState);
            CastSounds(visualState);
            SwitchVisualWeapon(visualState);

            // Must come after the handlers, because they compare CurrentState with PreviusState.
            // Example: a change from Casting to Ready gives previous Casting and current Ready,
            // which spawns the use particle, plays the use sound and stops the loop.
            visualState.PreviusState = skill.State;
        }

        protected void SwitchVisualWeapon(SkillVisualState visualState)
        {
            // Applies only to skills configured with HideWeapon. Casting sets the flag false,
            // Ready sets it true, and cooldown or not-ready states leave it unchanged.
            if (visualState.VisualConfig.HideWeapon)
            {
                var gunVisual = Owner.GetActiveAspect<IGunVisualAspect>();
                switch (visualState.CurrentState)
                {
                    case SkillState.NotReady:
                    case SkillState.InCoolDown:
                    case SkillState.InGlobalCoolDown:
                        break;
                    case SkillState.Casting:
                        gunVisual.SwitchOffVisualWeapon = false;
                        break;
                    case SkillState.Ready:
                        gunVisual.SwitchOffVisualWeapon = true;
                        break;
                    default:
                        Debug.LogError("Not implemented Skill state!");
                        break;
                }
            }
        }

        protected void CastParticles(SkillVisualState visualState)
        {
            // The cast particle spawns on every event whose current state is Casting.
            if ((visualState.VisualConfig.CastParticle != null) && visualState.CurrentState == SkillState.Casting)
            {
                SpawnParticle(visualState.VisualConfig.CastParticle, visualState.VisualConfig.SpawnParticleForCast);
            }
            // Leaving Casting, for any next state, spawns the use particle.
            if ((visualState.VisualConfig.SkillUseParticle != null) && visualState.PreviusState == SkillState.Casting)
            {
                SpawnParticle(visualState.VisualConfig.SkillUseParticle, visualState.VisualConfig.SpawnParticleForSkillUse);

                if (visualState.VisualConfig.CastParticle != null)
                {
                    // Only manual destroy modes dispose the cast particle explicitly.
                    // Auto-destroying particles are left to end on their own.
                    switch (visualState.VisualConfig.CastParticle.GetParticleOptions().Destroy)
                    {
                        case ParticleOptions.DestroyMode.AutoWhenEnd:
                            break;
                        case ParticleOptions.DestroyMode.ManualInstant:
                        case ParticleOptions.DestroyMode.ManualWhenEnd:
                            DisposeParticle(visualState.VisualConfig.CastParticle, visualState.VisualConfig.SpawnParticleForCast);
                            break;
                        default:
                            Debug.LogErrorVisuals("Не заиплеменченый тип дестроя партиклов");
                            break;
                    }
                }
            }
        }

        private void SpawnParticle(ParticleConfig particleConfig, SpawnParticleType type)
        {
            switch (type)
            {
                case SpawnParticleType.InObject:

                    // In-object effects go through the owner's fx aspect and are skipped if it is
                    // absent. No visibility check is made on this path.
                    Owner.GetActiveAspect<IFxShowerAspect>()?.ShowFx(particleConfig);
                    break;

                case SpawnParticleType.OnGround:
                    // Ground particles spawn only when the owner is visible to the local player,
                    // at the current position and rotation.
                    if (IsVisible())
                    {
                        particleConfig.SimpleCreateParticleObject(transform.position, Owner.GetRotationSmart(), Owner);
                    }

                    break;
                default:
                    Debug.LogErrorVisuals("not implemented particle");
                    break;
            }
        }

        private void DisposeParticle(ParticleConfig particleConfig, SpawnParticleType type)
        {
            switch (type)
            {
                case SpawnParticleType.InObject:

                    Owner.GetActiveAspect<IFxShowerAspect>()?.DisposeFx(particleConfig);
                    break;

                case SpawnParticleType.OnGround:

                    // Ground particles are not kept after spawning, so nothing is disposed here.
                    break;
                default:
                    Debug.LogErrorVisuals("not implemented particle");
                    break;
            }
        }

        protected void CastAnimations(SkillVisualState visualState)
        {
            var character = Owner.GetActiveAspect<IAnimationSpecialAspect>();
            if (character == null)
            {
                return;
            }

            // The configured set is resolved through the owner's overrides container. A null
            // result means no animation.
            var skillAnimationsConfig = ((IOverridersContainer)Owner).GetOverrideForObject(visualState.VisualConfig.CastAnimationSet);
            if (skillAnimationsConfig == null)
            {
                return;
            }
            switch (visualState.CurrentState)
            {
                case SkillState.NotReady:
                    break;

                case SkillState.InCoolDown:
                case SkillState.InGlobalCoolDown:
                // Cooldown and Ready stop the special animation, while NotReady leaves it alone.
                case SkillState.Ready:
                    character.StopSpecialAnimation(skillAnimationsConfig.AnimationsSet);
                    break;

                case SkillState.Casting:
                    character.PlaySpecialAnimation(skillAnimationsConfig.AnimationsSet);
                    break;

                default:
                    Debug.LogError("Not implemented Skill state!");
                    break;
            }
        }

        protected void CastSounds(SkillVisualState visualState)
        {
            if (visualState.CurrentState == SkillState.Casting)
            {
                // Visibility is sampled once, so the one-shot and the loop agree.
                var isVisibleForPlayer = IsVisible();
                if (isVisibleForPlayer)
                {
                    SharedSingletons.Game.Factories.SoundFactory.PlayOneShot(visualState.VisualConfig.OnCastSound, gameObject, Layer);
                }

                // Any loop from an earlier Casting event is disposed before a new one starts, so
                // repeated Casting events do not stack loops.
                visualState.CastProccessSound?.Dispose();

                if (isVisibleForPlayer)
                {
                    visualState.CastProccessSound = SharedSingletons.Game.Factories.SoundFactory.PlayLoop(visualState.VisualConfig.CastLoopSound, gameObject, Layer);
                }
            }

            // On leaving Casting, the use sound plays only if the owner is visible, but the loop
            // is stopped and cleared either way.
            if (visualState.PreviusState == SkillState.Casting)
            {
                if (IsVisible())
                {
                    SharedSingletons.Game.Factories.SoundFactory.PlayOneShot(visualState.VisualConfig.OnUseSound, gameObject, Layer);
                }
                visualState.CastProccessSound?.Dispose();
                visualState.CastProccessSound = null;
            }
        }

        private bool IsVisible()
        {
            // Uses the owner's fog actor when one exists. With no owner or no such aspect, it
            // falls back to whether the fog controller has revealed this position.
            return Owner?.GetActiveAspect<IFogOfWarActorAspect>()?.IsVisible ?? FogOfWarManager.FogController.IsRevealed(transform.position);
        }

        /// <summary>
        /// Per-skill record. As a reference type, changes made through the dictionary value persist
        /// between events.
        /// </summary>
        protected class SkillVisualState
        {
            public SkillVisualConfig VisualConfig;
            public SkillState CurrentState;
            public SkillState PreviusState;
            public IDisposable CastProccessSound;
        }
    }
}
