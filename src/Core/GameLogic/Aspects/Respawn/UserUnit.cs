/*
 * Tracks the unit game object linked to an owner object by network id, resolving it from the
 * mode's object container. SetUnit records the id and resolves it, and when the object is not
 * there yet, a coroutine retries on the next frame while the client is in game state. Swapping the
 * cached unit clears the old unit's BelongsToUser and fires OnUnitDestroyed, then copies the
 * owner's flag onto the new unit and fires OnUnitCreated. Later owner flag changes are mirrored
 * onto the cached unit. Release unsubscribes and clears everything.
 */
using Core.GameLogic.GameObjects;
using System;
using System.Collections;
using Core;

namespace Core.GameLogic.Aspects.Respawn
{
    public class UserUnit
    {
        public IGameObject Owner { get; set; }
        public Action OnUnitCreated { get; set; }
        public Action OnUnitDestroyed { get; set; }
        private IGameObject cachedUnit;
        private uint? UnitNetworkId;

        /// <summary>
        /// While no unit is cached, each read repeats the lookup and can start another retry
        /// coroutine.
        /// </summary>
        public IGameObject Unit
        {
            get
            {
                if (cachedUnit == null)
                {
                    CacheUnit();
                }

                return cachedUnit;
            }
        }

        public UserUnit(IGameObject owner)
        {
            Owner = owner;
            // Release removes this handler, so the owner no longer references this instance once
            // Release runs.
            Owner.OnChangeBelongToUser += OnChangeOwnerBelongToUser;
        }

        public void Release()
        {
            cachedUnit = null;
            UnitNetworkId = null;
            Owner.OnChangeBelongToUser -= OnChangeOwnerBelongToUser;
            Owner = null;
            OnUnitCreated = null;
            OnUnitDestroyed = null;
        }

        /// <summary>
        /// Equals(null, null) is true, so setting the same unit, or null over null, fires no
        /// callbacks.
        /// </summary>
        private void SetCachedUnit(IGameObject newCachedUnit)
        {
            if (Equals(newCachedUnit, cachedUnit))
            {
                return;
            }

            if (cachedUnit != null)
            {
                cachedUnit.BelongsToUser = false;
                OnUnitDestroyed?.Invoke();
            }

            cachedUnit = newCachedUnit;

            if (newCachedUnit != null)
            {
                cachedUnit.BelongsToUser = Owner.BelongsToUser;
                OnUnitCreated?.Invoke();
            }
        }

        public IGameObject SetUnit(uint? unitNetworkId)
        {
            // A new id drops the old unit first, so OnUnitDestroyed fires even if the new id
            // resolves to nothing yet. The same id keeps the cached unit and only re-resolves it.
            if (UnitNetworkId != unitNetworkId)
            {
                SetCachedUnit(null);
            }

            UnitNetworkId = unitNetworkId;
            CacheUnit();

            return cachedUnit;
        }

        private void CacheUnit()
        {
            if (!UnitNetworkId.HasValue)
            {
                SetCachedUnit(null);
                return;
            }

            SetCachedUnit(SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(UnitNetworkId.Value));

            // The object is not in the container yet, so the lookup is retried one frame later.
            if (cachedUnit == null)
            {
                SharedSingletons.CoroutinesController.StartSimpleCoroutine(CacheCoroutine());
            }
        }

        private void OnChangeOwnerBelongToUser(bool newValue)
        {
            if (cachedUnit != null)
            {
                cachedUnit.BelongsToUser = newValue;
            }
        }

        private IEnumerator CacheCoroutine()
        {
            yield return null;
            // The retry stops once Release has cleared Owner or the client leaves game state.
            // Otherwise CacheUnit starts another one-frame retry while the unit is still missing,
            // so it repeats every frame until found.
            if (Owner != null && Client.StatusManager.IsInGameState)
            {
                CacheUnit();
            }
        }
    }
}
