/*
 * Shows the owning player's ammo or energy state. Update polls the owner's fire control aspect
 * every frame and picks the energy or ammo unit from the type of the active gun's ammo module
 * config. It then passes that gun's ammo and reloading percentages to the chosen unit. SetState
 * switches which unit is shown and does nothing when the state is unchanged.
 */
using System;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Healthbars
{
    public class UIReloadingBar : MonoBehaviour
    {
        /// <summary>
        /// One display unit: a root object, a fill image for the remaining ammo and a fill image
        /// for reload progress.
        /// </summary>
        [Serializable]
        public class ReloadingUnit
        {
            [SerializeField]
            [UsedImplicitly]
            public GameObject Root;

            [SerializeField]
            [UsedImplicitly]
            public Image CountSprite;

            [SerializeField]
            [UsedImplicitly]
            public Image ReloadingSprites;

            /// <summary>
            /// Starts true, so the first SetActive(false) hides the root, while a first
            /// SetActive(true) does nothing. The cached flag spares a Root.SetActive call on every
            /// frame.
            /// </summary>
            private bool isActive = true;

            public void SetActive(bool value)
            {
                if (isActive == value)
                {
                    return;
                }

                Root.SetActive(value);
                isActive = value;
            }

            /// <summary>
            /// A value of 1 or more hides the unit; below that the unit is shown and the count
            /// image fills, so 0.4 fills 40%.
            /// </summary>
            public void SetPercent(float value)
            {
                if (value >= 1)
                {
                    SetActive(false);
                    return;
                }

                SetActive(true);

                if (CountSprite != null)
                {
                    CountSprite.fillAmount = value;
                }
            }

            /// <summary>
            /// The reload image shrinks as reloading progresses: a reloading percent of 0.25 gives
            /// a fill of 0.75.
            /// </summary>
            public void SetReloading(bool value, float reloadingPercent)
            {
                if (ReloadingSprites == null)
                {
                    return;
                }

                ReloadingSprites.enabled = value;
                ReloadingSprites.fillAmount = 1 - reloadingPercent;
            }
        }

        [SerializeField][UsedImplicitly]
        private ReloadingUnit energy;

        [SerializeField]
        [UsedImplicitly]
        private ReloadingUnit ammo;

        /// <summary>
        /// Starts as Disabled, the first enum value.
        /// </summary>
        private State currentState;

        private IFireControlAspect fireControlAspect;

        public void Initialize(IGameObject owner)
        {
            fireControlAspect = owner.GetActiveAspect<IFireControlAspect>();

            energy.SetActive(false);
            ammo.SetActive(false);
        }

        public void Release()
        {
            SetState(State.Disabled);
        }

        protected void Update()
        {
            // Hidden when there is no ammo module config on the active gun or no owner, when the
            // owner is destroyed, or when the owner does not belong to the user.
            if (fireControlAspect?.ActiveGun?.GunConfig?.AmmoModuleConfig == null
                || fireControlAspect?.Owner == null
                || fireControlAspect.Owner.IsDestroyed
                || !fireControlAspect.Owner.BelongsToUser)
            {
                SetState(State.Disabled);
                return;
            }

            var isEnergy = fireControlAspect.ActiveGun.GunConfig.AmmoModuleConfig is GunEnergyAmmoModuleConfig;
            SetState(isEnergy ? State.Energy : State.Ammo);

            if (isEnergy)
            {
                energy.SetPercent(fireControlAspect.ActiveGun.AmmoPercent);
                energy.SetReloading(fireControlAspect.ActiveGun.IsReloading, fireControlAspect.ActiveGun.ReloadingPercent);
                return;
            }

            ammo.SetPercent(fireControlAspect.ActiveGun.AmmoPercent);
            ammo.SetReloading(fireControlAspect.ActiveGun.IsReloading, fireControlAspect.ActiveGun.ReloadingPercent);
        }

        protected void SetState(State newState)
        {
            if (currentState == newState)
            {
                return;
            }

            energy.SetActive(newState == State.Energy);
            ammo.SetActive(newState == State.Ammo);
            currentState = newState;
        }

        protected enum State
        {
            Disabled,
            Ammo,
            Energy
        }
    }
}
