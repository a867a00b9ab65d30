/*
 * Base class for per-gun visual effects driven by GunVisualObject. It forwards updates, affector
 * changes and activation to subclass hooks, and adds an optional delay per fire phase. Phases with
 * a configured offset are queued with an absolute due time and released by Update after OnUpdate
 * runs; other phases are handled at once. When a StartFire or StopFire is handled while delayed
 * entries are pending, any pending opposite phase is delivered first and removed, so the subclass
 * sees start and stop in a consistent order. Delivery is skipped when the owner's gameObject is
 * null.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using UnityEngine;

namespace Core.Visual.Guns
{
    public abstract class GunVisualPartBase
    {
        public void SetOwner(IGameObject newOwner)
        {
            Owner = newOwner;
        }

        /// <summary>
        /// Subclass per-frame work runs before due delayed phases are released, so a phase falling
        /// due this frame reaches OnFirePhaseChanged after OnUpdate.
        /// </summary>
        public void Update()
        {
            OnUpdate();
            UpdateOffsets();
        }

        public virtual void SetVisualRoot(IVisualTransform rooTransform)
        {
        }

        public void AddAffector(IAffector affector)
        {
            OnAddAffector(affector);
        }

        public void RemoveAffector(IAffector affector)
        {
            OnRemoveAffector(affector);
        }

        /// <summary>
        /// Example: with a StartFire offset of 0.2 s, a StartFire at Time.time 3.0 is queued and
        /// delivered by the first Update at or after 3.2.
        /// </summary>
        public void FirePhaseChanged(FirePhase newPhase)
        {
            if (Offsets.ContainsKey(newPhase))
            {
                activeOffsetets.Add(new FirePhaseOffset()
                {
                    FirePhase = newPhase,
                    Offset = Time.time + Offsets[newPhase],
                });
            }
            else
            {
                ProcessNewEvent(newPhase);
            }
        }

        public void ActivateGun()
        {
            IsActive = true;
            OnActivate();
        }

        public void DisableGun()
        {
            // Pending delayed phases are discarded, so a disabled gun does not receive them later.
            IsActive = false;
            activeOffsetets.Clear();
            OnDisableGun();
        }

        public void Release()
        {
            OnRelease();
            activeOffsetets.Clear();
        }

        protected virtual void OnActivate()
        {
        }

        protected GunVisualPartBase(GunVisualObject gun, GunVisualPartBaseConfig config)
        {
            Gun = gun;
            Owner = gun.Owner;

            // Only the first offset listed for a phase is kept; later duplicates are ignored.
            if (config != null && config.FirePhaseOffsets != null)
            {
                foreach (var optionalFirePhaseEvent in config.FirePhaseOffsets)
                {
                    if (!Offsets.ContainsKey(optionalFirePhaseEvent.FirePhase))
                    {
                        Offsets.Add(optionalFirePhaseEvent.FirePhase, optionalFirePhaseEvent.Offset);
                    }
                }
            }
        }

        /// <summary>
        /// Each entry's Offset holds the absolute Time.time at which the phase is due, not the
        /// configured delay.
        /// </summary>
        protected readonly List<FirePhaseOffset> activeOffsetets = new List<FirePhaseOffset>();
        /// <summary>
        /// Configured delay in seconds for each fire phase that has one.
        /// </summary>
        protected Dictionary<FirePhase, float> Offsets = new Dictionary<FirePhase, float>();
        private IGameObject owner;

        protected GunVisualObject Gun
        {
            get;
        }

        protected bool IsActive
        {
            get;
            private set;
        }

        protected IGameObject Owner
        {
            get => owner;
            // The hooks run around every assignment, including the one in this class's
            // constructor, which happens before any subclass constructor body runs.
            private set
            {
                BeforeOwnerDestroy();
                owner = value;
                AfterChangeOwner();
            }
        }

        protected virtual void BeforeOwnerDestroy()
        {
        }

        protected abstract void AfterChangeOwner();

        protected virtual void OnAddAffector(IAffector affector)
        {
        }

        protected virtual void OnRemoveAffector(IAffector affector)
        {
        }

        /// <summary>
        /// Bypasses the offset queue and ProcessNewEvent, delivering StopFire immediately.
        /// </summary>
        public void StopFire()
        {
            if (Owner.gameObject != null)
            {
                OnFirePhaseChanged(FirePhase.StopFire);
            }
        }

        protected abstract void OnRelease();
        protected abstract void OnDisableGun();
        protected abstract void OnUpdate();

        private void UpdateOffsets()
        {
            if (activeOffsetets.Count <= 0)
            {
                return;
            }

            // The scan restarts after a removal, since processing an entry may also remove other
            // entries from the list.
            for (int i = 0; i < activeOffsetets.Count; i++)
            {
                if (activeOffsetets[i].Offset <= Time.time)
                {
                    var due = activeOffsetets[i];
                    activeOffsetets.RemoveAt(i);
                    ProcessNewEvent(due.FirePhase);
                    i = -1;
                }
            }
        }

        private void ProcessNewEvent(FirePhase newPhase)
        {
            // Example: StopFire with offset 0.5 is queued at 10.0 (due 10.5), then an undelayed
            // StartFire arrives at 10.2. The pending StopFire is delivered first and dropped, then
            // StartFire follows.
            if (activeOffsetets.Count > 0)
            {
                switch (newPhase)
                {
                    case FirePhase.StartFire:
                        EnvokeDelayedEvent(FirePhase.StopFire);
                        break;
                    case FirePhase.StopFire:
                        EnvokeDelayedEvent(FirePhase.StartFire);
                        break;
                }
            }

            if (Owner.gameObject != null)
            {
                OnFirePhaseChanged(newPhase);
            }
        }

        // если в активных офсетах было событие обратное серверному, возбуждаем его до того как возбудим серверное событие
        private void EnvokeDelayedEvent(FirePhase newPhase)
        {
            if (activeOffsetets.Count <= 0)
            {
                return;
            }

            // Delivers the opposite phase at most once, even if several copies are pending;
            // RemoveDelayedEvents then drops them all.
            foreach (var activeOffset in activeOffsetets)
            {
                if (activeOffset.FirePhase == newPhase)
                {
                    if (Owner.gameObject != null)
                    {
                        OnFirePhaseChanged(newPhase);
                    }

                    break;
                }
            }

            RemoveDelayedEvents(newPhase);
        }

        // при удалении серверного события удаляем сработанные по офсету события
        private void RemoveDelayedEvents(FirePhase newPhase)
        {
            if (activeOffsetets.Count <= 0)
            {
                return;
            }

            activeOffsetets.RemoveAll(x => { return x.FirePhase == newPhase; });
        }


        protected abstract void OnFirePhaseChanged(FirePhase newPhase);

        protected bool IsVisible()
        {
            var faView = Owner.GetActiveAspect<IFogOfWarActorAspect>();
            // An owner without a fog-of-war aspect counts as visible.
            return faView == null || faView.IsVisible;
        }

        protected bool IsVisible(IGameObject target)
        {
            var faView = target?.GetActiveAspect<IFogOfWarActorAspect>();
            // Unlike the owner check, a null target or one without a fog-of-war aspect counts as
            // not visible.
            return faView != null && faView.IsVisible;
        }

        protected bool IsVisible(Vector3 position)
        {
            return FogOfWar.FogOfWarManager.FogController.IsRevealed(position);
        }

        protected bool IsVisible(IGameObject target, Vector3 position)
        {
            // True as soon as any one of owner, target or position is visible.
            return IsVisible() || IsVisible(target) || IsVisible(position);
        }
    }
}
