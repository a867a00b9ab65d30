/*
 * Drives a clothes entry in the shop. After the collectible setup it decides whether the piece can
 * be bought, is locked as exclusive, or is owned and can be put on or taken off. It shows
 * newItemWarning when PanelsNotificationsHandler reports the item as new. It keeps its own
 * ClothesState apart from the inherited ShopState, and it creates the alpha tweener that the base
 * SelectCloth uses for fading.
 */
using UnityEngine;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityHelpers;

namespace UI.UGUI
{
    public class ShopClothesUIHandler : ShopCollectedProductUIHandler
    {
        public enum ClothesState
        {
            NotReady = 0,
            ReadyForBye = 100,
            Exclusive = 200,
            ReadyForTakeOn = 300,
            ReadyForTakeOff = 400
        }

        [SerializeField] private GameObject newItemWarning;
        private ClothesState _state = ClothesState.NotReady;

        /// <summary>
        /// Hides the inherited ShopState State, so code holding this object as
        /// ShopCollectedProductUIHandler still reads the base state.
        /// </summary>
        public ClothesState State
        {
            get { return _state; }
        }

        /// <summary>
        /// Adds a new AlphaTweenerReplace each time it runs; the base SelectCloth also calls this
        /// when the tweener is still null.
        /// </summary>
        protected override void Awake()
        {
            alphaTweenerReplace = gameObject.AddComponent<AlphaTweenerReplace>();
        }

        protected override void InitItem(CatalogItem catalogItem)
        {
            base.InitItem(catalogItem);

            _state = ClothesState.NotReady;

            bool hasNewItem = PanelsNotificationsHandler.HasNewItem(catalogItem.ItemId);
            if (newItemWarning != null) newItemWarning.SetActive(hasNewItem);

            // Ownership is checked first, so an owned item is offered for take-on or take-off
            // whatever its exclusive or default flags; for collectibles, owned means the created
            // flag is true.
            if (PlayerHasItem(catalogItem))
            {
                _state = PlayFabClothesCtrl.IsTaked(catalogItem.ItemId)
                    ? ClothesState.ReadyForTakeOff
                    : ClothesState.ReadyForTakeOn;
                return;
            }


            if (exclusiveItem)
            {
                // Exclusive premium hats count as wearable while the user has premium; every other
                // exclusive item stays locked as Exclusive.
                if (isPremiumItem && PlayFabPremiumCtrl.UserHasPremium())
                {
                    _state = PlayFabClothesCtrl.IsTaked(catalogItem.ItemId)
                        ? ClothesState.ReadyForTakeOff
                        : ClothesState.ReadyForTakeOn;
                }
                else
                {
                    _state = ClothesState.Exclusive;
                }

                return;
            }

            // Default items can be worn without any purchase.
            if (defaultItem)
            {
                _state = PlayFabClothesCtrl.IsTaked(catalogItem.ItemId)
                    ? ClothesState.ReadyForTakeOff
                    : ClothesState.ReadyForTakeOn;
                return;
            }

            _state = ClothesState.ReadyForBye; //default state
        }

        //fix for unavialble items killing UI
        public override bool IsAvailable(CatalogItem catalogItem)
        {
            // The base tag and season rules and the collectible MinVersion rule must pass before
            // the build check below.
            if (!base.IsAvailable(catalogItem))
            {
                return false;
            }

            //handle vk exclusive items
            return !vkExclusive || SettingsCtrl.CurrentBuildConfiguration() == SettingsCtrl.BuildConfiguration.RussianBuild;
        }
    }
}
