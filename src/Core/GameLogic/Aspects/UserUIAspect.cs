/*
 * Connects a user object to the HUD. At most one instance at a time is the active UI aspect, which
 * is the one belonging to the local user. It follows the respawn aspect: it rebuilds equipment and
 * ability buttons when the player's unit appears, clears them when the unit goes, and shows the
 * respawn windows while respawning. Every instance, active or not, also creates and releases its
 * user's player-state entry on respawn events. AllAspectsStarted wires both parts and Release
 * undoes them.
 */
using System;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.ProductEntitlementByCharacter;
using Assets.Scripts.UI.UGUI.HUD;
using Core.CombineValue;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.UI;
using Tutorial.UGUI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Core.GameLogic.Aspects
{
    public class UserUIAspect : BaseAspect, IUserUIAspect
    {
        /// <summary>
        /// Static, so all instances share it; activating one instance deactivates the previous
        /// holder.
        /// </summary>
        protected static UserUIAspect ActiveUIAspect;

        private UserUIAspectConfig Config => GetConfig<UserUIAspectConfig>();

        public Action OnUIChanged { get; set; }

        public CombineBoolValue SilenceModificator { get; set; } = new CombineBoolValue(false);

        private DamageGlowController damageGlowController = new DamageGlowController();

        public bool UseBindings => Config.useKeyBinds;

        public bool UseSpecialJoystick => Config.useSpecialAttackJoystick;

        public override void AllAspectsStarted()
        {
            Owner.OnChangeBelongToUser += OnChangeBelongToUser;
            // Called once right away, so the current ownership takes effect without waiting for a
            // change event.
            OnChangeBelongToUser(Owner.BelongsToUser);

            SilenceModificator.InitializeValue(Config.SilenceData, Owner.UserId);

            ActivateUiAll();
        }

        public override void Release()
        {
            Owner.OnChangeBelongToUser -= OnChangeBelongToUser;

            SilenceModificator.Release();

            DeactivateUiAspect();
            DeactivateUiAll();
        }

        public void ForceUpdateEquipUi()
        {
            if (Owner.BelongsToUser)
            {
                RecreateUIAbility();
            }
        }

        private void OnChangeBelongToUser(bool newBelong)
        {
            if (newBelong)
                ActivateUiAspect();
            else
                DeactivateUiAspect();
        }

        private void ActivateUiAspect()
        {
            // The early return keeps handlers from being subscribed twice.
            if (ActiveUIAspect == this)
                return;

            if (ActiveUIAspect != null)
                ActiveUIAspect.DeactivateUiAspect();

            var respawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            var playerUnit = respawnAspect.GetDependentObject(UserUnitRespawnType.Player);
            respawnAspect.OnUnitCreated += OnUnitCreated;
            // After subscribing, the current state is applied at once: with a player unit the UI
            // is rebuilt, otherwise it is cleared.
            if (playerUnit != null)
            {
                OnUnitCreated();
            }
            respawnAspect.OnUnitDestroyed += OnUnitDestroyed;
            if (playerUnit == null)
            {
                OnUnitDestroyed();
            }

            respawnAspect.OnChangeRespawn += OnChangeRespawn;
            OnChangeRespawn(respawnAspect.IsRespawning);

            ActiveUIAspect = this;

            // With no team aspect, the minimap is set up for Team.None.
            var team = Owner.GetActiveAspect<ITeamAspect>()?.Team ?? Team.None;
            UIController.Instance.MiniMapController.InitMinimapForViewer(team);

            damageGlowController.Initialize(Owner);
        }

        private void DeactivateUiAspect()
        {
            if (ActiveUIAspect != this)
                return;

            var respawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            respawnAspect.OnUnitCreated -= OnUnitCreated;
            respawnAspect.OnUnitDestroyed -= OnUnitDestroyed;
            respawnAspect.OnChangeRespawn -= OnChangeRespawn;
            OnUnitDestroyed();

            ActiveUIAspect = null;

            damageGlowController.Release();
        }

        /// <summary>
        /// Unlike the active-aspect part, this runs for every instance regardless of ownership. It
        /// applies the current state right after subscribing.
        /// </summary>
        private void ActivateUiAll()
        {
            var respawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            UnityEngine.Debug.Assert(respawnAspect != null, "Check respawnAspect for  " + Owner.gameObject);
            if (respawnAspect != null)
            {
                respawnAspect.OnUnitCreated += OnUnitCreatedAll;

                respawnAspect.OnChangeRespawn += OnChangeRespawnAll;

                OnUnitCreatedAll();
                OnChangeRespawnAll(respawnAspect.IsRespawning);
            }
        }

        /// <summary>
        /// Clears the static reference if the component is destroyed while still active, so it does
        /// not point to a destroyed object.
        /// </summary>
        protected void OnDestroy()
        {
            if (ActiveUIAspect == this)
                ActiveUIAspect = null;
        }

        private void DeactivateUiAll()
        {
            var respawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            respawnAspect.OnUnitCreated -= OnUnitCreatedAll;
            respawnAspect.OnChangeRespawn -= OnChangeRespawnAll;

            // Releases this user's player-state entry on teardown.
            OnUnitCreatedAll();
        }

        private void OnUnitCreated()
        {
            if (Owner.BelongsToUser)
            {
                RecreateUI();
            }
        }

        /// <summary>
        /// Rebuilds the ability buttons with null in place of a unit and its two following
        /// arguments. It passes only the user object's consumables, which are null when there is no
        /// equipment aspect.
        /// </summary>
        private void OnUnitDestroyed()
        {
            var users = Owner.GetUserObject()?.GetActiveAspect<IEquipmentAspect>();
            UGUIEquipHandler.Instance.UIAbilityController.RecreateAbilityButtons(Owner.GetUserObject(), null, null, users?.GetConsumables());
            OnUIChanged?.Invoke();
        }

        private void OnChangeRespawn(bool value)
        {
            // Only the client with authority over this network object shows the respawn timer and
            // the review window.
            if (!Owner.gameObject.GetComponent<NetworkIdentity>().hasAuthority)
            {
                return;
            }

            var respawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            if (value)
            {
                RespawnTimeVisualControl.Activate(respawnAspect);
                ReviewCharacterByConsumableWindow.Activate();
            }
            else
            {
                RespawnTimeVisualControl.Deactivate();
                ReviewCharacterByConsumableWindow.Deactivate();
            }
        }

        private void RecreateUI()
        {
            var unit = Owner.GetActiveAspect<IUnitRespawnControlAspect>().GetDependentObject(UserUnitRespawnType.Player);
            UGUIEquipHandler.Instance.EquipmentController.ReinitEquipment(unit);
            UGUIEquipHandler.Instance.UIAbilityController.RecreateAbilityButtons(unit);
            OnUIChanged?.Invoke();
        }

        /// <summary>
        /// Rebuilds only the ability buttons and leaves equipment as it is; ForceUpdateEquipUi
        /// relies on this.
        /// </summary>
        private void RecreateUIAbility()
        {
            var unit = Owner.GetActiveAspect<IUnitRespawnControlAspect>().GetDependentObject(UserUnitRespawnType.Player);
            UGUIEquipHandler.Instance.UIAbilityController.RecreateAbilityButtons(unit);
            OnUIChanged?.Invoke();
        }

        /// <summary>
        /// Creates a player-state entry only when respawning starts. OnUnitCreatedAll releases it
        /// once the unit appears.
        /// </summary>
        private void OnChangeRespawnAll(bool value)
        {
            if (value)
            {
                var respawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
                Assets.Scripts.UI.Progress.UIPlayerStateInformations.Instance.CreatePlayerStateInformation(respawnAspect);
            }
        }

        private void OnUnitCreatedAll()
        {
            Assets.Scripts.UI.Progress.UIPlayerStateInformations.Instance?.ReleasePlayerInformation(Owner.UserId);
        }
    }
}
