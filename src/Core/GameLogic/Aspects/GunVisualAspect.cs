/*
 * Keeps one visual object per gun config for the owner's guns, shows only the active gun's visual,
 * and forwards per-frame updates, fire phases and affector changes to it. After all aspects start
 * it builds hidden visuals for every gun of the fire-control aspect, activates the current gun's
 * visual, and subscribes to gun changes, fire phases, visual-rig rebuilds and affector events.
 * Visuals are made by the gun visual factory from a skin chosen through the owner's clothes and
 * are attached to the owner's visual root whenever that root changes. Release unsubscribes and
 * hands every visual it owns back to the factory cache, destroying outright one named
 * EMPTY_GUN_NAME.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Core.PlayerGuns;
using Core.Visual.Guns;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class GunVisualAspect : BaseAspect, IGunVisualAspect
    {
        /// <summary>
        /// A visual with exactly this name is destroyed in DestroyGuns instead of going back to the
        /// factory cache.
        /// </summary>
        public const string EMPTY_GUN_NAME = "EmptyGun";
        
        /// <summary>
        /// One visual per GunConfig, so two guns sharing a config share a visual.
        /// </summary>
        private Dictionary<GunConfig, GunVisualObject> gunsContainer = new Dictionary<GunConfig, GunVisualObject>();
        private GunVisualObject activeGun;
        /// <summary>
        /// Despite its name, this flag is passed straight to SetActive: true shows the active gun's
        /// visual, false hides it.
        /// </summary>
        private bool switchOffVisualWeapon = false;

        public Action OnChangeActiveGun { get; set; }

        //--------------------------------------------------------
        public GunAnimationSnatchType ActiveGunSnatchType => activeGun?.SnatchType ?? GunAnimationSnatchType.NaN;

        //--------------------------------------------------------
        public bool SwitchOffVisualWeapon
        {
            get => switchOffVisualWeapon;
            // The new value applies at once to the current visual only; cached visuals stay hidden
            // until they become active.
            set
            {
                switchOffVisualWeapon = value;
                activeGun?.SetActive(switchOffVisualWeapon);
            }
        }

        //--------------------------------------------------------
        private GunVisualAspectConfig Config => GetConfig<GunVisualAspectConfig>();

        //--------------------------------------------------------
        public override void AllAspectsStarted()
        {
            // Set before InitializeGuns, so that the first activation shows the active gun.
            switchOffVisualWeapon = true;
            // Visuals are built before the subscriptions below, so the first state comes from the
            // fire-control aspect's current guns and active gun.
            InitializeGuns();

            var fireControlAspect = Owner.GetActiveAspect<IFireControlAspect>();
            if (fireControlAspect != null)
            {
                fireControlAspect.OnChangeActiveGun += SetGunVisualActive;
                fireControlAspect.OnFirePhaseChanged += OnFirePhaseChanged;
            }

            var visualAspect = Owner.GetActiveAspect<IVisualAspect>();
            if (visualAspect != null)
            {
                visualAspect.OnBeforeDestroySomeVisual += OnBeforeDestroySomeVisual;
                visualAspect.OnDestroySomeVisual += OnDestroySomeVisual;
                visualAspect.OnCreateSomeVisual += OnCreateSomeVisual;
            }

            var receiveAffectorAspect = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (receiveAffectorAspect != null)
            {
                receiveAffectorAspect.OnAddAffector += OnAddAffector;
                receiveAffectorAspect.OnRemoveAffector += OnRemoveAffector;
            }
        }

        //--------------------------------------------------------
        public override void Release()
        {
            var fireControlAspect = Owner.GetActiveAspect<IFireControlAspect>();
            if (fireControlAspect != null)
            {
                fireControlAspect.OnChangeActiveGun -= SetGunVisualActive;
                fireControlAspect.OnFirePhaseChanged -= OnFirePhaseChanged;
            }

            var visualAspect = Owner.GetActiveAspect<IVisualAspect>();
            if (visualAspect != null)
            {
                visualAspect.OnBeforeDestroySomeVisual -= OnBeforeDestroySomeVisual;
                visualAspect.OnDestroySomeVisual -= OnDestroySomeVisual;
                visualAspect.OnCreateSomeVisual -= OnCreateSomeVisual;
            }

            var receiveAffectorAspect = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (receiveAffectorAspect != null)
            {
                receiveAffectorAspect.OnAddAffector -= OnAddAffector;
                receiveAffectorAspect.OnRemoveAffector -= OnRemoveAffector;
            }

            DestroyGuns();
        }

        //--------------------------------------------------------
        private void InitializeGuns()
        {
            // Clears any earlier visuals so the container starts empty.
            DestroyGuns();

            var fireControlAspect = Owner.GetActiveAspect<IFireControlAspect>();
            if (fireControlAspect != null)
            {
                CreateAllGuns(fireControlAspect.Guns);
                SetGunVisualActive(fireControlAspect.ActiveGun);
            }

            // This event also fires inside SetActiveGun, so with a fire-control aspect listeners
            // get it twice during initialization.
            OnChangeActiveGun?.Invoke();
        }

        //--------------------------------------------------------
        private void CreateAllGuns(List<IGun> guns)
        {
            foreach (var gun in guns)
            {
                // Configs already present are skipped; new visuals start hidden.
                if (!gunsContainer.ContainsKey(gun.GunConfig))
                {
                    CreateNewGun(gun);
                    gunsContainer[gun.GunConfig].SetActive(false);
                }
            }
        }

        //--------------------------------------------------------
        private void SetGunVisualActive(IGun gun)
        {
            // A null gun skips creation and goes to SetActiveGun, which leaves no active visual.
            if (gun != null)
            {
                if (gunsContainer.ContainsKey(gun.GunConfig))
                {
                    SetActiveGun(gun);
                    return;
                }

                // An unknown gun gets its visual created on demand and then falls through to
                // activation.
                CreateNewGun(gun);
            }

            SetActiveGun(gun);
        }

        //--------------------------------------------------------
        [UsedImplicitly]
        protected void Update()
        {
            activeGun?.Update();
        }
        
        //--------------------------------------------------------
        private void OnAddAffector(IAffector affector)
        {
            activeGun?.OnAddAffector(affector);
        }

        //--------------------------------------------------------
        private void OnRemoveAffector(IAffector affector)
        {
            activeGun?.OnRemoveAffector(affector);
        }

        //--------------------------------------------------------
        private void OnFirePhaseChanged(FirePhase newPhase)
        {
            activeGun?.OnFirePhaseChanged(newPhase);
        }

        //--------------------------------------------------------
        private void SetActiveGun(IGun gun)
        {
            // The old visual is hidden before the switch; the new one is attached to the current
            // visual root and shown or hidden by switchOffVisualWeapon.
            activeGun?.SetActive(false);
            // The indexer throws for a missing config; every caller creates the visual first.
            activeGun = gun != null ? gunsContainer[gun.GunConfig] : null;
            if (activeGun != null)
            {
                activeGun.SetVisualRoot(Owner.VisualRootTransform);
            }

            activeGun?.SetActive(switchOffVisualWeapon);
            
            OnChangeActiveGun?.Invoke();
        }

        //--------------------------------------------------------
        private void CreateNewGun(IGun gun)
        {
            var equipmentAspect = Owner?.GetActiveAspect<IEquipmentAspect>();
            // The skin depends on the owner's clothes, with null passed when there is no equipment
            // aspect.
            var skin = gun.GunConfig.GetSkin(equipmentAspect?.GetClothes());
            // Created at the origin; its placement comes from SetVisualRoot once it becomes
            // active.
            var gunVisualObject = SharedSingletons.Game.Factories.GunVisualFactory.CreateObject(Vector3.zero, Quaternion.identity, skin);
            gunVisualObject.InitializeGunVisualObject(skin, gun, Owner);

            gunsContainer.Add(gun.GunConfig, gunVisualObject);
        }

        //--------------------------------------------------------
        private void OnBeforeDestroySomeVisual()
        {
            // Every visual, not just the active one, is detached before the owner's visual is
            // destroyed.
            foreach (var gunVisual in gunsContainer.Values)
            {
                gunVisual.SetVisualRoot(null);
            }
        }

        //--------------------------------------------------------
        private void OnDestroySomeVisual()
        {
            // After a rebuild only the active visual is attached again; hidden ones stay without a
            // root until SetActiveGun activates them.
            if (activeGun != null)
            {
                activeGun.SetVisualRoot(Owner.VisualRootTransform);
            }
        }

        //--------------------------------------------------------
        private void OnCreateSomeVisual()
        {
            if (activeGun != null)
            {
                activeGun.SetVisualRoot(Owner.VisualRootTransform);
            }
        }

        //--------------------------------------------------------
        private void DestroyGuns()
        {
            foreach (var visual in gunsContainer)
            {
                // Only visuals owned by this owner, or by none, are released; others are logged
                // and skipped, but Clear still drops them from the container.
                if (visual.Value.Owner == null || visual.Value.Owner.Equals(Owner))
                {
                    visual.Value.SetActive(false);
                    visual.Value.SetVisualRoot(null);

                    if (visual.Value.name != EMPTY_GUN_NAME)
                    {
                        SharedSingletons.Game.Factories.GunVisualFactory.SendToCache(visual.Value);
                    }
                    else
                    {
                        MonoBehaviour.Destroy(visual.Value.gameObject);
                    }
                }
                else
                    Debug.LogErrorVisuals("Skip not my gun: " + visual.Value.Gun?.GunModel?.GunConfig?.name +
                                          " I'm owner: " + Owner?.GameObjectConfig?.name + " gun owner: " +
                                          visual.Value.Owner?.GameObjectConfig?.name);
            }

            gunsContainer.Clear();
            // Cleared so later calls do not reach a visual that was already cached or destroyed.
            activeGun = null;
        }
    }
}
