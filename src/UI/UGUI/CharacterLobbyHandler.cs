/*
 * Drives one character tile in the lobby. InitializeHandler must run first: it stores the id,
 * builds the character sprite under its holder and gives that sprite its own material copy.
 * Refresh then either shows the plain preview look for CharactersPanelState.GrantNewCharacter, or
 * reads the backend controllers to set the grayscale, level lock, money or chip price, the chip
 * counters and the free-rotation badge. Select and SetUnlockedStatus both write the Animator's
 * "State" integer through SetAnimationValue, which remembers the value so OnEnable can apply it
 * again.
 */
using System;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd.Inventory;
using SolleTia.CharacterUpgrades;

namespace UI.UGUI
{
    public class CharacterLobbyHandler : MonoBehaviour
    {
        #region Public Props
        
        [UsedImplicitly]
        [SerializeField][Space]
        private GameObject characterSpriteHolder;
        
        [UsedImplicitly]
        [SerializeField]
        private GameObject selectionSprite;
        
        [UsedImplicitly]
        [SerializeField]
        public GameObject priceHolder;
        
        [UsedImplicitly]
        [SerializeField] public Text realPriceText;
        
        [UsedImplicitly]
        [SerializeField] public Text moneyPriceText;

        [SerializeField] [UsedImplicitly] public GameObject chipsHolder;
        [SerializeField] [UsedImplicitly] public Text chipsPriceText;

        [UsedImplicitly]
        [SerializeField] public GameObject playerHasChipsNotification;

        [UsedImplicitly]
        [SerializeField]
        public Image moneySprite;

        [UsedImplicitly]
        [SerializeField]
        private GameObject levelLock;
        
        [SerializeField] [UsedImplicitly]
        private Text levelLockText;

        /// <summary>
        /// Recomputed on every read from the backend's available-characters collection, so it
        /// follows ownership changes without any cached flag.
        /// </summary>
        public bool Unlocked => IsUnlockedForEquip();
        public string CharacterId { get; private set; }
        /// <summary>
        /// Looks up the inventory item "Chip-&lt;CharacterId&gt;" (for id "Hero", "Chip-Hero") and
        /// returns its remaining uses, or 0 when the item is absent or carries no uses count.
        /// </summary>
        private int ChipsCount
        {
            get
            {
                var characterChipItem = PlayFabInventoryCtrl.GetItemById($"Chip-{CharacterId}");
                if (characterChipItem != null && characterChipItem.RemainingUses.HasValue)
                {
                    return characterChipItem.RemainingUses.Value;
                }
                return 0;
            }
        }

        #endregion


        #region Components
        private Image characterSprite;
        #endregion


        #region Animator

        private Animator selfAnimator;
        /// <summary>
        /// Values written to the Animator's "State" integer: BigValue for unlocked or selected
        /// tiles, SmallValue for locked tiles that are not selected.
        /// </summary>
        private const int SmallValue = 2;
        private const int BigValue = 1;
        /// <summary>
        /// Set once the sprite's material has been instantiated, so later calls to
        /// PrepareGrayScaleMaterials reuse that copy.
        /// </summary>
        private bool materialIsCloned;
        private bool AllowAnimations { get; set; }

        #endregion

        private void Awake()
        {
            selfAnimator = GetComponent<Animator>();
        }

        private int CHIPS_FOR_UNLOCK_COUNT = 10;
        /// <summary>
        /// The price is a nullable int, so with no unlock info both comparisons are false and the
        /// method returns false. Example: price 10 with 12 chips gives true, with 7 chips false,
        /// and price 0 always false.
        /// </summary>
        public bool IsReadyToUnlock()
        {
            if (Unlocked) return false;
            var chipsUnlockPrice = ChipsUpgradeSystem.CharsUnlockInfo?.GetCharacterUnlockPrice(CharacterId);
            if (chipsUnlockPrice <= 0) return false;
            return chipsUnlockPrice <= ChipsCount;
        }

        /// <summary>
        /// CreateGraphic must come before PrepareGrayScaleMaterials, because the latter clones the
        /// material of the Image that CreateGraphic assigns.
        /// </summary>
        public void InitializeHandler(string characterId, bool allowAnimations)
        {
            AllowAnimations = allowAnimations;
            CharacterId = characterId;
            CreateGraphic();
            PrepareGrayScaleMaterials();
        }

        public void Select(bool value)
        {
            selectionSprite.SetActiveSafe(value);
            // An owned tile keeps the big state even when deselected; a locked tile is big only
            // while selected.
            var isSelectorActive = this.Unlocked || value;
            SetAnimationValue(isSelectorActive ? BigValue : SmallValue);
        }

        [SerializeField] 
        private GameObject freeCharactersObject;

        [SerializeField] private GameObject allSettedChipsBlock;
        [SerializeField] private Text allSettedChipsText;

        [SerializeField] private GameObject partOfChipsSettedBlock;
        [SerializeField] private Text partSettedChipsText;

        /// <summary>
        /// Starts at 0 until the first Select or SetUnlockedStatus call stores a real state.
        /// </summary>
        private int lastAnimationValue;

        /// <summary>
        /// The value is stored before the AllowAnimations check, so a tile with animations off
        /// still records it and OnEnable can replay it later.
        /// </summary>
        private void SetAnimationValue(int value)
        {
            lastAnimationValue = value;
            if (!AllowAnimations) return;

            selfAnimator?.SetInteger("State", value);
        }

        /// <summary>
        /// Applies the stored state again each time the tile becomes active.
        /// </summary>
        protected void OnEnable()
        {
            SetAnimationValue(lastAnimationValue);
        }

        /// <summary>
        /// Both counter blocks are hidden first, so at most one shows afterwards and neither shows
        /// when the character has no chips to set. The notification needs the character owned,
        /// player level at least 2 and a positive total.
        /// </summary>
        public void RefreshPlayerHasChipsNotification()
        {
            allSettedChipsBlock.SetActiveSafe(false);
            partOfChipsSettedBlock.SetActiveSafe(false);

            bool characterEquiped = PlayFabCharacterCtrl.AvaileableCharacters.Contains(CharacterId);
            int freeChipsCount = PlayFabUpgradeCharacteristicsCtrl.Instance.GetFreeChipsCount(CharacterId);
            int possibleChipsToSet = PlayFabUpgradeCharacteristicsCtrl.Instance.GetTotalChipsCount(CharacterId);
            int takenChipsCount = PlayFabUpgradeCharacteristicsCtrl.Instance.GetSettedChipsCount(CharacterId);
            var playerHasRequiredLevel = PlayFabUserInfoCtrl.currentLevel >= 2;
            
            playerHasChipsNotification?.SetActive(characterEquiped && playerHasRequiredLevel && possibleChipsToSet > 0);

            if (possibleChipsToSet > 0)
            {
                // With free chips the partial block shows "taken/free", free wrapped in a colour
                // tag. With taken 3 and free 2 it reads 3/2. With none free, the full block shows
                // the total.
                if (freeChipsCount > 0)
                {
                    partOfChipsSettedBlock.SetActiveSafe(true);
                    if (partOfChipsSettedBlock.activeSelf)
                    {
                        partSettedChipsText.text = $"{takenChipsCount}/<color=#2CFB0DFF>{freeChipsCount}</color>";
                    }
                }
                else
                {
                    allSettedChipsBlock.SetActiveSafe(true);
                    if (allSettedChipsBlock.activeSelf)
                    {
                        allSettedChipsText.text = possibleChipsToSet.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Any state other than GrantNewCharacter gets the full ownership-based refresh.
        /// </summary>
        public void Refresh(CharactersPanelState state)
        {
            if (state == CharactersPanelState.GrantNewCharacter)
            {
                SetPreviewState();
            }
            else
            {
                SetUnlockedStatus(Unlocked);
                ShowPrice();
                RefreshPlayerHasChipsNotification();
                // The free-rotation badge appears only for characters that are not owned and are
                // in the current rotation list.
                freeCharactersObject?.SetActive(!Unlocked && PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(CharacterId));
            }
        }

        /// <summary>
        /// Makes the character look unlocked, without grayscale, and hides both price displays
        /// whatever the real ownership is.
        /// </summary>
        private void SetPreviewState()
        {
            SetUnlockedStatus(true);
            priceHolder.SetActive(false);
            chipsHolder.SetActive(false);
        }

        private bool IsUnlockedForEquip()
        {
            return PlayFabCharacterCtrl.AvaileableCharacters.Contains(CharacterId);
        }

        /// <summary>
        /// Grayscale is 1 for locked and 0 for unlocked. Characters in the rotation list are never
        /// grayed. The level-lock panel shows only for locked characters that are not purchasable,
        /// with the text for level NextCharacterUnlockLevel() + 1. The animation choice reads the
        /// backend-based Unlocked, not the parameter.
        /// </summary>
        private void SetUnlockedStatus(bool unlocked)
        {
            // Makes sure the tile has its own material before the shader float is set on it.
            PrepareGrayScaleMaterials();

            var alpha = unlocked ? 0f : 1f;
            if (PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(CharacterId))
                alpha = 0f;
            
            characterSprite.material.SetFloat("_IsGrayscale", alpha);

            bool isPurchasableItem = PurchasableItemsManager.IsPurchasableItem(CharacterId);
            var hasOnlyLevelLock = !unlocked && !isPurchasableItem;
            if (levelLock)
            {
                levelLock.SetActive(hasOnlyLevelLock);
            }

            if (hasOnlyLevelLock && levelLockText)
            {
                levelLockText.text = Localization.Get("inventory_requires_level") + " " + (PlayFabCharacterCtrl.NextCharacterUnlockLevel() + 1);
            }

            bool isExpectedState = Unlocked;
            if (!isExpectedState)
            {
                isExpectedState = this.selectionSprite.activeSelf;
            }

            SetAnimationValue(isExpectedState ? BigValue : SmallValue);
        }

        /// <summary>
        /// Owned characters show no price. A purchasable one with an unlock price of 0 or less
        /// shows its money price. A positive price shows chip progress. Anything else shows
        /// neither. A null price (no unlock info) is not &lt;= 0, so it takes the chip branch.
        /// </summary>
        private void ShowPrice()
        {
            if (IsUnlockedForEquip())
            {
                priceHolder.SetActive(false);
                chipsHolder.SetActive(false);
                return;
            }

            bool isPurchasableItem = PurchasableItemsManager.IsPurchasableItem(CharacterId);
            if (isPurchasableItem)
            {
                var chipsUnlockPrice = ChipsUpgradeSystem.CharsUnlockInfo?.GetCharacterUnlockPrice(CharacterId);
                if (chipsUnlockPrice <= 0)
                {
                    var PriceData = PurchasableItemsManager.GetPurchasableItemInfo(CharacterId);
                    if (PriceData != null)
                    {
                        priceHolder.SetActive(true);
                        chipsHolder.SetActive(false);

                        // Real-money prices use only realPriceText. In-game currency shows
                        // moneyPriceText together with the currency sprite.
                        if (PriceData.Currency.IsRealMoney())
                        {
                            realPriceText.enabled = true;
                            moneyPriceText.enabled = false;
                            moneySprite.enabled = false;
                            realPriceText.text = PriceData.GetPriceLocalizedString();
                        }
                        else
                        {
                            realPriceText.enabled = false;
                            moneyPriceText.enabled = true;
                            moneySprite.enabled = true;
                            moneyPriceText.text = PriceData.GetPriceLocalizedString();
                        }
                    }
                }
                else
                {
                    var charTotalChipsCount = 0;
                    var chars = PlayFabUpgradeCharacteristicsCtrl.Instance.GetCharacterUpgradeCharacteristics(CharacterId);
                    if (chars != null)
                    {
                        charTotalChipsCount = chars.GetTotalChipsCount();
                    }

                    priceHolder.SetActive(false);
                    chipsHolder.SetActive(true);
                    // Shows collected chips over the unlock price; 4 chips toward a price of 10
                    // reads 4/10.
                    chipsPriceText.text = $"{charTotalChipsCount}/{chipsUnlockPrice}";
                }
            }
            else
            {
                priceHolder.SetActive(false);
                chipsHolder.SetActive(false);
            }
        }

        private void CreateGraphic()
        {
            // The lobby sprite prefab for this id comes from the shared UI config. It is added as
            // a child of the holder, stretched to fill it, and its Image is cached for the
            // grayscale calls.
            var charSpriteObj = Core.SharedSingletons.ConfigsContainer.UIConfig.Characters.GetLobbySprite(CharacterId);
            var sprite = UIHelper.AddChild(characterSpriteHolder, charSpriteObj);
            sprite.SetStretchAnchors();
            characterSprite = sprite.GetComponent<Image>();
        }

        /// <summary>
        /// Instantiating the material lets this tile set "_IsGrayscale" without changing other
        /// Images that use the same material asset.
        /// </summary>
        private void PrepareGrayScaleMaterials()
        {
            if (materialIsCloned) return;
            var mat = Instantiate(characterSprite.material);
            characterSprite.material = mat;
            materialIsCloned = true;
        }
    }
}
