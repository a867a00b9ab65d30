/*
 * Shows one lobby slot for one player. ObservePlayer sets the observed id and name, then
 * LateUpdate refreshes the slot every frame from the match group's data: kick button, name label,
 * info button, ready label and lobby model. Static events from the inventory, equipment, premium,
 * upgrade, character and login controllers are subscribed in Awake and removed in OnDestroy. They
 * either recompute the chips notification or flag the local player's visual for an update. When no
 * id is observed, LateUpdate greys the name and clears the model.
 */
using MatchGameGroup;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using System;
using Core;
using Match.Roadmap;

namespace UI.UGUI
{
    public class MatchSlotsCharacterUIHandler : MonoBehaviour
    {
        /// <summary>
        /// Raised at the end of every chips notification refresh, from any instance.
        /// </summary>
        public static Action OnNeedRefreshChipsObjects;
        
        /// <summary>
        /// Alpha of 130/255, about 0.51. OnKick applies it to the kick button, the name and the
        /// ready label once a kick has been requested.
        /// </summary>
        private const float notInteractableAlpha = 130f / 255f;

        [SerializeField] private RawImage characterRenderTexture;
        [SerializeField] private Text nameLabel;
        [SerializeField] private Text readyLabel;
        [SerializeField] private GameObject kickBtn;
        [SerializeField] private Image kickBtnImage;
        [SerializeField] private GameObject waitingSprite;
        [SerializeField] private ConsumableItemsPanelActivator consumableItemsPanelActivatorPrefab;
        [SerializeField] private Transform consumablesHolder;
        [SerializeField] private GameObject chipsNotificationObject;
        [SerializeField] private GameObject openInfoButton;
        [SerializeField] private GameObject armoryButton;
        /// <summary>
        /// With these defaults, the armory button appears on the local player's slot only when the
        /// match-count statistic is at least 7 and the level is at least 4.
        /// </summary>
        [SerializeField] private int perksNecessaryLevel = 4;
        [SerializeField] private int perksNecessaryBattlesCount = 7;
        [SerializeField] private Color waitingNameColor = Color.gray;
        [SerializeField] private LobbyPlayerModelController lobbyPlayerModelController;
        

        public LobbyPlayerModelController LobbyPlayerModelController => lobbyPlayerModelController;
        public GameObject TextureObject => characterRenderTexture?.gameObject;
        public string PlayFabId => _playfabId;

        /// <summary>
        /// Null or empty means the slot is waiting for a player, and LateUpdate then clears the
        /// model.
        /// </summary>
        protected string _playfabId;
        protected string _name;
        protected string _characterId;
        /// <summary>
        /// Exists only while this slot observes the local player.
        /// </summary>
        private GameObject _consumableItemsPanelActivator;

        /// <summary>
        /// Called after the handler is spawned. Depending on whether the id is the local player's,
        /// it sets the label and then adds or removes the consumables activator.
        /// </summary>
        public void ObservePlayer(string playfabId, string name)
        {
            this._playfabId = playfabId;
            this._name = name;
            if (nameLabel != null)
            {
                nameLabel.text = name;
            }

            UpdateConsumableItemsPanelActivator();
        }

        public void UpdatePlayerName(string newName)
        {
            this._name = newName;
            if (nameLabel != null)
            {
                nameLabel.text = newName;
            }

            // Forwards the new name to the match group controller, keyed by the observed id.
            Client.MatchGroupController.UpdatePlayerName(_playfabId, newName);
        }

        public void ShowPerks()
        {
            WindowManager.GetWindow<MatchGamePanel>().OnArmory();
        }

        /// <summary>
        /// Subscriptions stay active while the object is disabled, because they are made here and
        /// removed only in OnDestroy. Every handler added here must also be removed there, or the
        /// static events keep referencing a destroyed handler.
        /// </summary>
        private void Awake()
        {
            MatchGamePanel.onCloseRoadmap += UpdateChipsNotificationsObject;
            MatchPanelChestsUIHandler.OnClickChestButton += OnChestsActivate;
            PlayFabPremiumCtrl.onChange += UpdateChipsNotificationsObject;
            PlayFabInventoryCtrl.onUpdateInventory += UpdateChipsNotificationsObject;
            CharactersPanel.OnCharacterChanged += OnCharacterChanged;
            PlayFabUpgradeCharacteristicsCtrl.OnCharacteristicsSaved += UpdateChipsNotificationsObject;
            // Equipment and inventory changes only set IsNeedUpdateVisual on the local group
            // player; they do not rebuild the model here.
            PlayFabEquipmentCtrl.onUpdateEquipment += TryUpdatePlayerLobbyModel;
            PlayFabInventoryCtrl.onUpdateInventory += TryUpdatePlayerLobbyModel;
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded += OnItemUpgraded;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        

        private void OnDestroy()
        {
            MatchGamePanel.onCloseRoadmap -= UpdateChipsNotificationsObject;
            MatchPanelChestsUIHandler.OnClickChestButton -= OnChestsActivate;
            PlayFabPremiumCtrl.onChange -= UpdateChipsNotificationsObject;
            PlayFabInventoryCtrl.onUpdateInventory -= UpdateChipsNotificationsObject;
            CharactersPanel.OnCharacterChanged -= OnCharacterChanged;
            PlayFabUpgradeCharacteristicsCtrl.OnCharacteristicsSaved -= UpdateChipsNotificationsObject;
            PlayFabEquipmentCtrl.onUpdateEquipment -= TryUpdatePlayerLobbyModel;
            PlayFabInventoryCtrl.onUpdateInventory -= TryUpdatePlayerLobbyModel;
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded -= OnItemUpgraded;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            Clear();
        }

        private void OnEnable()
        {
            UpdateChipsNotificationsObject();
        }

        private void OnItemUpgraded(string itemId)
        {
            // Only weapon upgrades reach the model. An id with no gameplay info returns null and
            // is ignored.
            GameplayItemInfo itemInfo = UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(itemId);
            if (itemInfo != null && itemInfo.itemType.IsWeapon())
            {
                TryUpdatePlayerLobbyModel();
            }
        }
        
        private void OnCharacterChanged(string characterId, CharacterState characterState)
        {
            UpdateChipsNotificationsObject();
            TryUpdatePlayerLobbyModel();
        }

        private void OnLogOut()
        {
            Clear();
        }

        /// <summary>
        /// The chips notification is hidden while chests are shown and recomputed when they are
        /// hidden again.
        /// </summary>
        private void OnChestsActivate(bool activete)
        {
            if (activete)
                chipsNotificationObject.SetActive(false);
            else
                UpdateChipsNotificationsObject();
        }

        public void OnOpenInfoButtonClick()
        {
            CharacterInfoPanel panel = WindowManager.GetWindow<CharacterInfoPanel>();
            if (panel != null)
            {
                panel.Show();
            }
        }
        /// <summary>
        /// Visibility is polled every frame, so it tracks group-master status and the observed id.
        /// The kick button is shown only to the group master and never on the master's own slot.
        /// The name label is hidden, and the info button shown, only on the local player's slot.
        /// </summary>
        private void LateUpdate()
        {
            if (kickBtn)
            {
                if (Client.MatchGroupController.IsMasterOfGroup)
                {
                    kickBtn.SetActive(PlayFabCtrl.PlayFabId != _playfabId);
                }
                else
                {
                    kickBtn.SetActive(false);
                }
            }

            if (nameLabel)
                nameLabel.enabled = PlayFabCtrl.PlayFabId != _playfabId;

            if (openInfoButton)
                openInfoButton.SetActive(PlayFabCtrl.PlayFabId == _playfabId);

            if (!String.IsNullOrEmpty(_playfabId))
            {
                var player = Client.MatchGroupController.GetPlayer(_playfabId);
                // Runs on every frame while an id is observed, together with the static
                // texture-change event and the ready indicator. The group player passed along may
                // be null if the id is not in the group.
                lobbyPlayerModelController.UpdateCharacterIfNeed(gameObject.name, player);
                LobbyPlayerModelController.OnStartLocalPlayerTextureChange?.Invoke();
                UpdateReadyIndicator(player);
            }
            else
            {
                // An empty slot draws its name in waitingNameColor, which is gray by default.
                nameLabel.color = waitingNameColor;
                Clear();
            }
        }

        private void Clear()
        {
            lobbyPlayerModelController.Clear();
        }

        private void UpdateReadyIndicator(MatchGroupPlayer player)
        {
            if (readyLabel != null)
            {
                // True only when a group exists, the player is marked ready, and the player is
                // either the local player or has friend status 2 in chat.
                bool enabled = Client.MatchGroupController.IsInGroup && player.MemberStatus == MatchGroupPlayer.MembersStatus.ready &&
                               (player.PlayFabId == PlayFabCtrl.PlayFabId ||
                                PhotonChatCtrl.GetFriendStatus(player.PlayFabId) == 2);

                readyLabel.gameObject.SetActive(enabled);
            }
        }

        /// <summary>
        /// Does nothing on an empty slot. Otherwise it dims the kick button, name and ready label
        /// to notInteractableAlpha, keeping their RGB, before the kick call. Nothing here restores
        /// the alpha.
        /// </summary>
        public void OnKick()
        {
            if (string.IsNullOrEmpty(_playfabId))
                return;

            this.kickBtnImage.color = new Color(kickBtnImage.color.r, kickBtnImage.color.g, kickBtnImage.color.b,
                notInteractableAlpha);
            this.nameLabel.color = new Color(nameLabel.color.r, nameLabel.color.g, nameLabel.color.b,
                notInteractableAlpha);
            this.readyLabel.color = new Color(readyLabel.color.r, readyLabel.color.g, readyLabel.color.b,
                notInteractableAlpha);
            Client.MatchGroupController.KickPlayer(_playfabId);
        }

        /// <summary>
        /// For the local player, it creates the activator once under consumablesHolder and
        /// evaluates the armory thresholds. For anyone else, it hides the armory button and
        /// destroys any activator, so a slot switching away from the local player drops it.
        /// </summary>
        private void UpdateConsumableItemsPanelActivator()
        {
            if (_playfabId == PlayFabCtrl.PlayFabId)
            {
                if (!_consumableItemsPanelActivator && consumableItemsPanelActivatorPrefab)
                {
                    _consumableItemsPanelActivator = UIHelper.AddChild(consumablesHolder, consumableItemsPanelActivatorPrefab.gameObject);
                }

                // Example with the defaults: 7 matches at level 3 gives false, so the armory
                // button stays hidden until level 4.
                bool wasInAllMatches = PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT) >= perksNecessaryBattlesCount;
                bool reachNecessaryLevel = PlayFabUserInfoCtrl.currentLevel >= perksNecessaryLevel;
                bool value = wasInAllMatches && reachNecessaryLevel;
                armoryButton.SetActive(value);
                
                if (_consumableItemsPanelActivator)
                {
                    // The activator is visible from player level 2.
                    _consumableItemsPanelActivator.gameObject.SetActive(PlayFabUserInfoCtrl.currentLevel >= 2);
                }
            }
            else
            {
                armoryButton.SetActive(false);
                
                if (_consumableItemsPanelActivator)
                {
                    Destroy(_consumableItemsPanelActivator);
                    _consumableItemsPanelActivator = null;
                }
            }
        }

        /// <summary>
        /// The notification needs all three conditions: the character id is in the available list,
        /// it has chips, and the level is at least 2. At level 1 it stays hidden whatever the
        /// chips.
        /// </summary>
        private void UpdateChipsNotificationsObject()
        {
            bool charactorCanBeLevelUpped = PlayFabCharacterCtrl.AvaileableCharacters.Contains(_characterId);
            bool hasChips = PlayFabUpgradeCharacteristicsCtrl.Instance.HasAnyChips(_characterId);
            bool levelHigherThanTwo = PlayFabUserInfoCtrl.currentLevel >= 2;

            chipsNotificationObject.SetActive(charactorCanBeLevelUpped && hasChips && levelHigherThanTwo);
            OnNeedRefreshChipsObjects?.Invoke();
        }

        public void TryUpdatePlayerLobbyModel()
        {
            // Acts only on the local player's slot. It flags the group player rather than
            // rebuilding the model, and does nothing if the id is not in the group.
            if (PlayFabCtrl.PlayFabId != _playfabId) return;

            MatchGroupPlayer player = Client.MatchGroupController.GetPlayer(_playfabId);

            if (player != null)
            {
                player.IsNeedUpdateVisual = true;
            }
        }
    }
}
