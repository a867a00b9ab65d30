/*
 * Builds a Unity panel with one CharacterLobbyHandler per entry in
 * PlayFabCharacterCtrl.CharactersInfo, tracks which handler is selected, and runs in one of two
 * modes chosen by panelState. In lobby mode, a selection updates the buy and upgrade buttons and
 * raises OnCharacterChanged. In grant mode, a selection raises OnGrantedCharacterChanged and
 * ungrantable characters are hidden. Awake subscribes to inventory, login, group, rotation and
 * lobby events that rebuild or refresh the handlers, and OnDestroy removes those subscriptions.
 * Selections go through OnClick or SelectCharacter, then ChangeSelection, then NotifyListeners.
 * The static CannotChangeCharacters flag and the static instance (set only by a lobby panel) are
 * shared across all panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using JetBrains.Annotations;
using MatchGameGroup;
using Network.Purchases;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using UI.UGUI.Offers;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class CharactersPanel : MonoBehaviour
    {
        /// <summary>
        /// Shared by every panel. While it is true, OnClick ignores clicks on lobby panels.
        /// OnClickBuyCharacterButton sets it. Awake, OnDestroy, the purchase callback and the group
        /// leave, kick and not-ready handlers clear it.
        /// </summary>
        public static bool CannotChangeCharacters { get; set; }
        
        /// <summary>
        /// Needs a lobby panel to have run Awake first, since instance is only assigned there. An
        /// id with no handler reports Unlocked.
        /// </summary>
        public static CharacterState GetCharacterUnlockState(string character) { return instance.GetCharacterState(character); }
        
        #region Fields & Properties

        /// <summary>
        /// Chooses lobby or grant behaviour. InLobby and GrantCharacter are derived from it, and it
        /// is passed to every handler's Refresh.
        /// </summary>
        [UsedImplicitly][SerializeField]
        private CharactersPanelState panelState;

        [UsedImplicitly][SerializeField] 
        private GameObject charactersGrid = null;
        
        [SerializeField] 
        private GameObject buyCharacterButton;
        
        [SerializeField] 
        private GameObject upgradeCharacterButton;

        [SerializeField] 
        private GameObject progressionObject;
        
        /// <summary>
        /// Every label here gets the same localized price string when the selected item is priced
        /// in real money.
        /// </summary>
        [UsedImplicitly][SerializeField]
        private Text[] buyCharacterRealPrices;
        
        /// <summary>
        /// Every label here gets the same localized price string when the item is not priced in
        /// real money. These labels are shown together with moneySprites.
        /// </summary>
        [SerializeField] [UsedImplicitly]
        private Text[] buyCharacterMoneyPrices;
        
        [SerializeField] [UsedImplicitly]
        private Image[] moneySprites;

        [SerializeField]
        private GameObject freeCharacterObject;

        [SerializeField]
        private GameObject buyCharactersInfoBlock;

        /// <summary>
        /// Raised by NotifyListeners in lobby mode. Awake also hooks SetFreeCharactersBlock to it,
        /// so every live panel reacts to any lobby panel's selection.
        /// </summary>
        public static Action<string, CharacterState> OnCharacterChanged;
        public static Action<string> OnGrantedCharacterChanged;
        
        /// <summary>
        /// Static, so it outlives the panel that stored it. SelectFirstCharacter in lobby mode
        /// selects this character once and then resets it to null.
        /// </summary>
        protected static string lastGrantedCharacter;

        private CharacterLobbyHandler selectedCharacter;
        /// <summary>
        /// Holds the id of the most recent selection whose state was Unlocked. ChangeSelection
        /// writes it and SelectLastCharacter reads it.
        /// </summary>
        private string lastSelectedAvaileableCharacter = null;

        /// <summary>
        /// While this list is non-empty, CreateCharacters returns early. The grid is therefore
        /// rebuilt only after ClearCharacterHandlers empties it, for example on logout.
        /// </summary>
        private readonly List<CharacterLobbyHandler> characterLobbyHandlers = new List<CharacterLobbyHandler>();
        /// <summary>
        /// Assigned only by a lobby panel in Awake. OnDestroy clears it only when it still points
        /// to this object, so it does not wipe a newer panel's registration.
        /// </summary>
        private static CharactersPanel instance;

        #endregion

        #region Buying

        /// <summary>
        /// Starts a purchase only for a selected character that is a purchasable item the player
        /// does not own yet. It locks selection, shows the progress object and hides both buttons.
        /// BuyCharacterForHardCurrencyCallback, registered in Awake for the Character ticket type,
        /// later undoes this lock.
        /// </summary>
        public void OnClickBuyCharacterButton()
        {
            if (selectedCharacter == null)
            {
                return;
            }

            if (!PurchasableItemsManager.IsPurchasableItem(selectedCharacter.CharacterId))
            {
                return;
            }

            if (PurchasableItemsManager.PlayerHasItem(selectedCharacter.CharacterId))
            {
                return;
            }

            // Set before the ticket is created, so clicks on other characters cannot move the
            // selection while the purchase runs.
            CannotChangeCharacters = true;
            progressionObject.SetActive(true);
            buyCharacterButton.SetActive(false);
            upgradeCharacterButton.SetActive(false);
            
            SmartPurchasableItemManager.CreateBuyTicket(selectedCharacter.CharacterId, PurchaseTicket.TicketType.Character);
        }

        /// <summary>
        /// On success, shows one bought-item popup per returned item. On success or failure it then
        /// unlocks selection, hides the progress object and refreshes every handler and the
        /// buttons.
        /// </summary>
        private void BuyCharacterForHardCurrencyCallback(bool result, [CanBeNull] List<SmartPurchasableItemManager.BuyedItem> items, [CanBeNull] PlayFab.PlayFabError error)
        {
            if (result && items != null)
            {
                foreach (var item in items)
                {
                    OfferBoughtInfoPanel.ShowBoughtItemInfo(item.ItemId);
                }
            }
            
            SetPanelActiveWithCurrentCharacter();
        }

        /// <summary>
        /// Undoes the UI lock set in OnClickBuyCharacterButton, then refreshes every handler, which
        /// also reconfigures the buttons for the current selection.
        /// </summary>
        private void SetPanelActiveWithCurrentCharacter()
        {
            CannotChangeCharacters = false;
                        
            progressionObject.SetActive(false);
            
            buyCharactersInfoBlock?.SetActive(false);
            RefreshAllCharacters();
        }

        /// <summary>
        /// Does nothing in grant mode. It first shows upgrade only for an Unlocked character, then
        /// hides buy and the currency icons. Next, one of three branches runs: with no purchase
        /// info, all price labels are hidden; with a real-money price, the real price labels are
        /// shown; otherwise the currency labels and icons are shown.
        /// </summary>
        private void ReconfigureBuyCharacterButtonState(string characterId)
        {            
            if (panelState == CharactersPanelState.GrantNewCharacter)
            {
                return;
            }

            var characterState = GetCharacterUnlockState(characterId);
            
            upgradeCharacterButton.SetActive(characterState == CharacterState.Unlocked);
            buyCharacterButton.SetActive(false);
            
            foreach (var image in moneySprites)
            {
                image.enabled = false;
            }
            
            var purchasableItemInfo = PurchasableItemsManager.GetPurchasableItemInfo(characterId);

            if (purchasableItemInfo == null)
            {
                foreach (var text in buyCharacterMoneyPrices)
                {
                    text.enabled = false;
                }
                foreach (var text in buyCharacterRealPrices)
                {
                    text.enabled = false;
                }
                foreach (var image in moneySprites)
                {
                    image.enabled = false;
                }
                return;
            }
            
            if (purchasableItemInfo.Currency.IsRealMoney())
            {
                foreach (var text in buyCharacterMoneyPrices)
                {
                    text.enabled = false;
                }
                foreach (var text in buyCharacterRealPrices)
                {
                    text.enabled = true;
                }
                foreach (var image in moneySprites)
                {
                    image.enabled = false;
                }
            
                foreach (var text in buyCharacterRealPrices)
                {
                    text.text = purchasableItemInfo.GetPriceLocalizedString();
                }

                // Buy is offered for a real-money character only when it is still unbought and
                // PurchaseModule reports the purchaser ready.
                buyCharacterButton.SetActive(characterState == CharacterState.LockedByNotBought && PurchaseModule.IsPurchaserReady);
            }
            else
            {
                foreach (var text in buyCharacterMoneyPrices)
                {
                    text.enabled = true;
                }
                foreach (var text in buyCharacterRealPrices)
                {
                    text.enabled = false;
                }
                foreach (var image in moneySprites)
                {
                    image.enabled = true;
                }
                
                foreach (var text in buyCharacterMoneyPrices)
                {
                    text.text = purchasableItemInfo.GetPriceLocalizedString();
                }

                // For a non-real-money character that is still unbought, the unlock price decides
                // the button. With price 0, buy is shown and upgrade hidden. With price 150, buy
                // is hidden and upgrade shown.
                if (characterState == CharacterState.LockedByNotBought)
                {
                    // Reads selectedCharacter rather than characterId. The two match in every call
                    // here, because ChangeSelection assigns selectedCharacter before
                    // NotifyListeners runs.
                    var price = SolleTia.CharacterUpgrades.ChipsUpgradeSystem.CharsUnlockInfo.GetCharacterUnlockPrice(selectedCharacter.CharacterId);
                    buyCharacterButton.SetActive(price <= 0);
                    upgradeCharacterButton.SetActive(price > 0);
                }
                else
                {
                    buyCharacterButton.SetActive(false); 
                }
            }
        }

        #endregion

        #region Monobehaviour

        [UsedImplicitly]
        private void Awake()
        {
            // Resets the shared flag so a new panel never starts with selection blocked.
            CannotChangeCharacters = false;
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
            PlayFabPremiumCtrl.onChange += OnUpdateInventory;
            PlayFabLoginCtrl.onLogOut += OnLogOut;

            PlayFabCharacterCtrl.OnCharacterSuccesfullyGranted += OnGrantedCharacterSelected;
            
            Client.MatchGroupController.OnPlayerLeaveGroup += OnPlayerLeaveGroup;
            Client.MatchGroupController.OnKickPlayerFromGroup += OnKickPlayerFromGroup;
            MatchGroupPlayer.OnMemberStatusChanged += OnMemberStatusChanged;
            Client.MatchGroupController.OnGroupStateChanged += OnGroupStateChanged;

            MatchSlotsCharacterUIHandler.OnNeedRefreshChipsObjects += OnNeedRefreshChipsObjects;
            
            OnCharacterChanged += SetFreeCharactersBlock;
            
            // A new hero rotation changes which characters get the free marker. It triggers a
            // refresh, a re-sort of the grid and a scroll back to the selection.
            PlayFabHeroRotationCtrl.Instance.OnHeroRotationGetted += OnHeroRotationGetted;
            MatchGamePanel.OnEnterLobby += OnEnterLobby;

            PlayFabCharacterCtrl.OnCharactersChanged += OnCharactersChanged;

            // Only lobby panels become instance and run the Character purchase coroutine, so
            // purchase results reach only a lobby panel.
            if (InLobby)
            {
                instance = this;
                
                PurchaseModule.OnInitializeCallback += OnInitializePurchaserCallback;
                SmartPurchasableItemManager.StartPurchaseCoroutine(PurchaseTicket.TicketType.Character, BuyCharacterForHardCurrencyCallback);
            }
        }

        /// <summary>
        /// Because CreateCharacters returns early while handlers exist, this only builds handlers
        /// when the list is empty.
        /// </summary>
        private void OnCharactersChanged()
        {
            CreateCharacters();
            AddListeners();
        }

        /// <summary>
        /// Mirrors Awake. The rotation controller is unsubscribed only if its Instance still
        /// exists, and the lobby-only registrations are undone only by lobby panels.
        /// </summary>
        private void OnDestroy()
        {
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;
            PlayFabPremiumCtrl.onChange -= OnUpdateInventory;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            PlayFabCharacterCtrl.OnCharacterSuccesfullyGranted -= OnGrantedCharacterSelected;
            
            Client.MatchGroupController.OnPlayerLeaveGroup -= OnPlayerLeaveGroup;
            Client.MatchGroupController.OnKickPlayerFromGroup -= OnKickPlayerFromGroup;
            MatchGroupPlayer.OnMemberStatusChanged -= OnMemberStatusChanged;
            Client.MatchGroupController.OnGroupStateChanged -= OnGroupStateChanged;

            MatchSlotsCharacterUIHandler.OnNeedRefreshChipsObjects -= OnNeedRefreshChipsObjects;

            OnCharacterChanged -= SetFreeCharactersBlock;

            MatchGamePanel.OnEnterLobby -= OnEnterLobby;
            
            PlayFabCharacterCtrl.OnCharactersChanged -= OnCharactersChanged;
            
            CannotChangeCharacters = false;

            if (PlayFabHeroRotationCtrl.Instance != null)
            {
                PlayFabHeroRotationCtrl.Instance.OnHeroRotationGetted -= OnHeroRotationGetted;
            }

            if (InLobby)
            {
                if (instance == this)
                {
                    instance = null;
                }
                
                PurchaseModule.OnInitializeCallback -= OnInitializePurchaserCallback;
                SmartPurchasableItemManager.StopPurchaseCoroutine(PurchaseTicket.TicketType.Character);
            }
        }

        /// <summary>
        /// Hides the marker for characters the player already has. Otherwise it shows the marker
        /// only when the character is in the current hero rotation. Without a marker object it does
        /// nothing.
        /// </summary>
        private void SetFreeCharactersBlock(string characterId, CharacterState characterState)
        {
            if (freeCharacterObject == null)
            {
                return;
            }

            if (PlayFabCharacterCtrl.AvaileableCharacters.Contains(characterId))
            {
                freeCharacterObject.gameObject.SetActive(false);
                return;
            }
            
            freeCharacterObject.gameObject.SetActive(PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(characterId));
        }

        /// <summary>
        /// Null entries in the handler list are skipped.
        /// </summary>
        private void OnNeedRefreshChipsObjects()
        {
            foreach (var handler in characterLobbyHandlers)
            {
                handler?.RefreshPlayerHasChipsNotification();
            }
        }

        private void OnInitializePurchaserCallback()
        {
            RefreshAllCharacters();
        }
        
        /// <summary>
        /// Unlocks selection only when the local player is reported as master while no longer in a
        /// group.
        /// </summary>
        private void OnGroupStateChanged()
        {
            if (Client.MatchGroupController.IsMasterOfGroup && !Client.MatchGroupController.IsInGroup)
            {
                CannotChangeCharacters = false;
            }
        }

        /// <summary>
        /// Only the local player's switch to notReady unlocks selection. Other members' status
        /// changes are ignored.
        /// </summary>
        private void OnMemberStatusChanged(string playfabId, MatchGroupPlayer.MembersStatus membersStatus)
        {
            if ((PlayFabCtrl.PlayFabId == playfabId) && membersStatus == MatchGroupPlayer.MembersStatus.notReady)
            {
                CannotChangeCharacters = false;
            }
        }

        /// <summary>
        /// A kick unlocks selection only when the kicked id is the local player's.
        /// </summary>
        private void OnKickPlayerFromGroup(string playfabId)
        {
            if (PlayFabCtrl.PlayFabId == playfabId)
            {
                CannotChangeCharacters = false;
            }
        }

        private void OnPlayerLeaveGroup()
        {
            CannotChangeCharacters = false;
        }

        #region Grant panel

        /// <summary>
        /// Entry point for grant mode. It builds handlers if none exist, hooks clicks, then
        /// selects, sorts and scrolls. Nothing is selected when the player has no available
        /// characters.
        /// </summary>
        public void InitGrantPanel()
        {
            CreateCharacters();
            AddListeners();
            ShowSelectedCharacter();
        }

        /// <summary>
        /// Refreshes first so handlers carry the new rotation data before the grid is sorted.
        /// </summary>
        private void OnHeroRotationGetted()
        {
            RefreshAllCharacters();
            charactersGrid.SortCharacterUIHandlers();
            ScrollToSelectedCharacter();
        }
        #endregion

        /// <summary>
        /// Empties both the grid and the list, so the next CreateCharacters builds from the current
        /// character data.
        /// </summary>
        private void OnLogOut()
        {
            ClearCharacterHandlers();
        }

        private void ClearCharacterHandlers()
        {
            charactersGrid.DestroyAllChilds();
            characterLobbyHandlers.Clear();
        }

        /// <summary>
        /// Only records the id. SelectFirstCharacter later selects and equips it.
        /// </summary>
        private void OnGrantedCharacterSelected(string characterId)
        {
            lastGrantedCharacter = characterId;
        }

        /// <summary>
        /// If a selection already exists, it is announced once through NotifyListeners. Unity's
        /// bool conversion also treats a destroyed handler as no selection.
        /// </summary>
        [UsedImplicitly]
        private void Start()
        {
            if (!selectedCharacter)
            {
                return;
            }
            NotifyListeners(selectedCharacter);
        }

        /// <summary>
        /// In grant mode, CreateCharacters is called every time but still returns early while
        /// handlers exist. Each handler is then refreshed, characters ready to unlock are sent to
        /// the backend, and the current selection is re-announced so the buttons reflect new
        /// ownership.
        /// </summary>
        private void OnUpdateInventory()
        {
            if (characterLobbyHandlers.Count == 0 || GrantCharacter)
            {
                CreateCharacters();
                AddListeners();
            }
            foreach (var handler in characterLobbyHandlers)
            {
                // With no available characters, handlers are refreshed in grant state even on a
                // lobby panel.
                if (PlayFabCharacterCtrl.AvaileableCharacters == null || PlayFabCharacterCtrl.AvaileableCharacters.Count == 0)
                {
                    handler.Refresh(CharactersPanelState.GrantNewCharacter);
                }
                else
                {
                    handler.Refresh(panelState);
                }
            }
            UnlockCharacters();
            
            if (selectedCharacter != null)
            {
                NotifyListeners(selectedCharacter);                
            }
        }

        #endregion

        #region Character creation

        /// <summary>
        /// Does nothing when the player has no available characters. Otherwise it selects through
        /// SelectFirstCharacter, sorts, and scrolls again after sorting.
        /// </summary>
        private void ShowSelectedCharacter()
        {
            if (PlayFabCharacterCtrl.AvaileableCharacters.Count == 0)
            {
                return;
            }
            
            SelectFirstCharacter(panelState);
            charactersGrid.SortCharacterUIHandlers();
            ScrollToSelectedCharacter();
        }

        /// <summary>
        /// Builds only into an empty list. It adds one prefab instance per CharactersInfo entry,
        /// initializes it with the lobby flag, applies grant-mode visibility, refreshes it and
        /// records it. It then sorts, scrolls and requests unlocks. It does not add click
        /// listeners, so every caller follows it with AddListeners.
        /// </summary>
        private void CreateCharacters()
        {
            if (characterLobbyHandlers.Count > 0)
            {
                return;
            }
            // The list is empty at this point, so this only destroys grid children that have no
            // tracked handler.
            ClearCharacterHandlers();

            foreach (var character in PlayFabCharacterCtrl.CharactersInfo)
            {
                var newCharacter = UIHelper.AddChild(charactersGrid, GameButtonPrefabs.CharcaterLobbyHandlerPrefab);
                var characterHandler = newCharacter.GetComponent<CharacterLobbyHandler>();
                characterHandler.InitializeHandler(character.id, InLobby);
                MakeCharacterActive(newCharacter, characterHandler.CharacterId);
                characterHandler.Refresh(panelState);

                characterLobbyHandlers.Add(characterHandler);
            }
            charactersGrid.SortCharacterUIHandlers();
            ScrollToSelectedCharacter();
            UnlockCharacters();
        }

        /// <summary>
        /// Has a visible effect only in grant mode, because MakeCharacterActive returns at once
        /// otherwise.
        /// </summary>
        public void RefreshEnabledCharacters()
        {
            foreach (var characterLobbyHandler in characterLobbyHandlers)
            {
                MakeCharacterActive(characterLobbyHandler.gameObject, characterLobbyHandler.CharacterId);       
            }
        }

        /// <summary>
        /// Sends all ready ids in one call. For example, with handlers A, B and C where B and C
        /// report IsReadyToUnlock, it calls UpdateCharacters with B and C, and makes no call when
        /// none are ready.
        /// </summary>
        private void UnlockCharacters()
        {
            var idsToUnlock = new List<string>();
            foreach (var characterHandler in characterLobbyHandlers)
            {
                if (characterHandler.IsReadyToUnlock())
                {
                    idsToUnlock.Add(characterHandler.CharacterId);
                }    
            }

            if (idsToUnlock.Count > 0)
            {
                PlayFabInventoryCtrl.UpdateCharacters(idsToUnlock.ToArray());
            }
        }
        
        /// <summary>
        /// In grant mode, hides characters that cannot be granted: premium, buyable, above the
        /// player's level, or already available. For example, unlockLevel 5 with currentLevel 3
        /// hides the preview. An id missing from CharactersInfo leaves visibility unchanged, and
        /// lobby mode never changes it.
        /// </summary>
        private void MakeCharacterActive(GameObject charPreview, string characterId)
        {
            if (!GrantCharacter)
            {
                return;
            }
            
            var active = true;
            var charInfo = PlayFabCharacterCtrl.CharactersInfo.FirstOrDefault(info => info.id == characterId);
            if (charInfo == null)
            {
                return;
            }
            if (charInfo.isPremium)
            {
                active = false;
            }
            if (charInfo.IsBuyable)
            {
                active = false;
            }
            if (PlayFabUserInfoCtrl.currentLevel < charInfo.unlockLevel)
            {
                active = false;
            }
            if (PlayFabCharacterCtrl.AvaileableCharacters.Contains(charInfo.id))
            {
                active = false;
            }

            charPreview.SetActive(active);
        }

        #endregion

        #region Panel state refreshing

        /// <summary>
        /// Every caller of CreateCharacters runs this afterwards to route handler clicks into
        /// OnClick.
        /// </summary>
        private void AddListeners()
        {
            foreach (var handler in characterLobbyHandlers)
            {
                handler.AddListener(OnClick);
            }
        }

        /// <summary>
        /// Grant panels ignore entering the lobby. Lobby panels reselect and then refresh buttons
        /// and handlers.
        /// </summary>
        private void OnEnterLobby()
        {
            if (panelState == CharactersPanelState.GrantNewCharacter)
            {
                return;
            }
            
            ShowSelectedCharacter();

            RefreshAllCharacters();
        }

        /// <summary>
        /// The buy and upgrade buttons are reconfigured only when something is selected.
        /// </summary>
        private void RefreshAllCharacters()
        {
            foreach (var character in characterLobbyHandlers)
            {
                character.Refresh(panelState);
            }
            if (selectedCharacter != null)
            {
                ReconfigureBuyCharacterButtonState(selectedCharacter.CharacterId);
            }
        }

        #endregion

        /// <summary>
        /// Goes through OnClick on the lobby instance. It is therefore blocked while
        /// CannotChangeCharacters is set and skipped when the character is already selected. An
        /// unknown id does nothing, and instance must be set.
        /// </summary>
        public static void ForceSelectCharacter(string characterId)
        {
            if (instance.characterLobbyHandlers == null)
            {
                return;
            }
            foreach (var character in instance.characterLobbyHandlers)
            {
                if (character.CharacterId == characterId)
                {
                    instance.OnClick(character);
                    return;
                }
            }
        }

        /// <summary>
        /// The purchase lock applies only in lobby mode; grant panels accept clicks regardless.
        /// </summary>
        private void OnClick(CharacterLobbyHandler target)
        {
            if (InLobby && CannotChangeCharacters)
            {
                return;
            }
            if (selectedCharacter == target)
            {
                return;
            }
            
            ChangeCharacter(target);
        }

        private void ChangeCharacter(CharacterLobbyHandler newCharacter)
        {
            ChangeSelection(newCharacter);
            NotifyListeners(newCharacter);
        }

        /// <summary>
        /// Returns the chosen id. In grant mode it prefers the first active handler, else the first
        /// handler. Otherwise it prefers a pending granted character, then the equipped id (falling
        /// back to the first available id), then the first handler. At least one character must
        /// exist in CharactersInfo, or indexing [0] throws.
        /// </summary>
        public string SelectFirstCharacter(CharactersPanelState state)
        {
            if (characterLobbyHandlers.Count == 0)
            {
                CreateCharacters();
                AddListeners();
            }
            
            if (state == CharactersPanelState.GrantNewCharacter)
            {
                // Handlers are ordered by grid position, and hidden ones are skipped. For siblings
                // X (hidden), Y and Z, Y is picked.
                var characterHandler = characterLobbyHandlers.OrderBy(character => character.transform.GetSiblingIndex()).FirstOrDefault(characterLobbyHandler => characterLobbyHandler.gameObject.activeSelf);
                if (characterHandler != null)
                {
                    SelectCharacter(characterHandler.CharacterId);
                    return characterHandler.CharacterId;
                }
                
                SelectCharacter(characterLobbyHandlers[0].CharacterId);
                return characterLobbyHandlers[0].CharacterId;
            }

            // The grant is consumed once: it becomes the equipped character and is cleared, so the
            // next call falls through to the equipped id. The id is returned even if no handler
            // matches.
            if (!string.IsNullOrEmpty(lastGrantedCharacter))
            {
                SelectCharacter(lastGrantedCharacter);
                EquipmentManager.SelectedCharacterId = lastGrantedCharacter;
                lastGrantedCharacter = null;
                return EquipmentManager.SelectedCharacterId;
            }
            
            var equippedId = EquipmentManager.SelectedCharacterId;
            
            // Falls back to the first available character, which requires that list to be
            // non-empty.
            if (string.IsNullOrEmpty(equippedId))
            {
                Core.Debug.LogErrorUI("Char not equipped!");
                equippedId = PlayFabCharacterCtrl.AvaileableCharacters[0];
            }
            
            foreach (var handler in characterLobbyHandlers)
            {
                if (equippedId == handler.CharacterId)
                {
                    SelectCharacter(equippedId);
                    return handler.CharacterId;
                }
            }

            SelectCharacter(characterLobbyHandlers[0].CharacterId);
            return characterLobbyHandlers[0].CharacterId;            
        }

        /// <summary>
        /// Reselects the last Unlocked character. With no stored id it takes the first handler in
        /// list order whose Unlocked is true, and does nothing if none is.
        /// </summary>
        [UsedImplicitly]
        public void SelectLastCharacter()
        {
            if (string.IsNullOrEmpty(lastSelectedAvaileableCharacter)) // first time with availeable char in this session
            {
                foreach (var handler in characterLobbyHandlers)
                {
                    if (handler.Unlocked)
                    {
                        lastSelectedAvaileableCharacter = handler.CharacterId;
                        break;
                    }
                }
            }

            if (!string.IsNullOrEmpty(lastSelectedAvaileableCharacter))
            {
                SelectCharacter(lastSelectedAvaileableCharacter);
            }
        }

        /// <summary>
        /// Unlike OnClick, ignores CannotChangeCharacters. It also re-announces the character even
        /// when it is already selected, since NotifyListeners runs after ChangeSelection's early
        /// return. An unknown id does nothing.
        /// </summary>
        private void SelectCharacter(string characterId)
        {
            foreach (var characterHandler in characterLobbyHandlers)
            {
                if (characterHandler.CharacterId == characterId)
                {
                    ChangeSelection(characterHandler); 
                    NotifyListeners(characterHandler);
                    return;
                }
            }
        }

        /// <summary>
        /// Deselects the old handler and selects the new one. The id is remembered only when its
        /// state is Unlocked, and the view then scrolls to it.
        /// </summary>
        private void ChangeSelection(CharacterLobbyHandler newSelected)
        {
            if (selectedCharacter == newSelected)
            {
                return;
            }

            if (selectedCharacter != null)
            {
                selectedCharacter.Select(false);
            }

            if (newSelected != null)
            {
                newSelected.Select(true);
            }

            selectedCharacter = newSelected;
            if (selectedCharacter != null && GetCharacterState(selectedCharacter) == CharacterState.Unlocked)
            {
                lastSelectedAvaileableCharacter = selectedCharacter.CharacterId;
            }

            ScrollToSelectedCharacter();
        }

        private void ScrollToSelectedCharacter()
        {
            if (selectedCharacter != null)
            {
                // Scrolls to the handler's sibling index. The scroll component is searched among
                // children including inactive ones, and nothing happens if none is found.
                GetComponentInChildren<ScrollRectHorizontalWithButtons>(true)?.ScrollToIndex(selectedCharacter.transform.GetSiblingIndex());
            }
        }

        /// <summary>
        /// Lobby mode reconfigures the buttons before raising OnCharacterChanged. Grant mode raises
        /// only OnGrantedCharacterChanged. Any other state raises nothing.
        /// </summary>
        private void NotifyListeners(CharacterLobbyHandler character)
        {
            switch (panelState)
            {
                case CharactersPanelState.InLobby:
                {
                    ReconfigureBuyCharacterButtonState(character.CharacterId);
                    OnCharacterChanged?.Invoke(character.CharacterId, GetCharacterState(character));
                    break;
                }
                case CharactersPanelState.GrantNewCharacter:
                {
                    OnGrantedCharacterChanged?.Invoke(character.CharacterId);
                    break;
                }
            }
        }

        #region Getters

        private CharacterState GetCharacterState(string characterId)
        {
            foreach (var characterHandler in characterLobbyHandlers)
            {
                if (characterHandler.CharacterId == characterId)
                {
                    return GetCharacterState(characterHandler);
                }
            }
            // An id with no handler, including when the list is empty, reports Unlocked.
            return CharacterState.Unlocked;
        }

        /// <summary>
        /// A purchasable character the player does not own is LockedByNotBought. A non-purchasable
        /// character not in the available list is LockedByLevel. Everything else, including owned
        /// purchasable characters, is Unlocked.
        /// </summary>
        private CharacterState GetCharacterState(CharacterLobbyHandler characterHandler)
        {
            if (characterHandler == null)
            {
                Core.Debug.LogErrorUI("Error - character handler is null! Return status unlocked.");
                return CharacterState.Unlocked;
            }
            
            var characterId = characterHandler.CharacterId;
            if (PurchasableItemsManager.IsPurchasableItem(characterId) && !PurchasableItemsManager.PlayerHasItem(characterId))
            {
                return CharacterState.LockedByNotBought;
            }

            if (!PurchasableItemsManager.IsPurchasableItem(characterId) && !PlayFabCharacterCtrl.IsAvailableCharacter(characterId))
            {
                return CharacterState.LockedByLevel;
            }
            
            return CharacterState.Unlocked;
        }

        private bool InLobby => panelState == CharactersPanelState.InLobby;
        
        private bool GrantCharacter => panelState == CharactersPanelState.GrantNewCharacter;

        #endregion
    }
}
