/*
 * One portrait button in the character-switch list, created and reused by
 * SwitchCharacterVisualControl, which calls InstantiateMaterial and then Initialize. Initialize
 * reads the respawn countdown, chip count, rotation status and penalty count for one character.
 * Update then counts the respawn time down each frame and redraws the button at most about twice a
 * second. The button is green when ready and yellow with a mm : ss countdown otherwise, and it
 * turns grayscale when a paid respawn is not possible. A static selected id is shared by every
 * instance, so the highlight frame follows whichever entry was chosen last.
 */
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using Core.GameLogic.GameObjects;
using Core.Helpers;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using System;
using UI.UGUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UGUI.HUD
{
    public class SelectedCharacterElementButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject freeCharacterObject;
        [SerializeField]
        private Text freeCharacterTimerText;
        [SerializeField]
        private GameObject penaltyBlock;
        [SerializeField]
        private Text penaltyCountText;
        [SerializeField]
        private Image selfImage;
        [SerializeField]
        private GameObject characterPowerBlock;
        [SerializeField]
        private Text characterPowerText;

        /// <summary>
        /// The owning list control, which carries out the switch and purchase requests raised by
        /// this button's handlers.
        /// </summary>
        private SwitchCharacterVisualControl visualControl;

        public GameObjectConfig CharacterConfig { get; private set; }

        [SerializeField]
        private UserUnitRespawnControlConfig respawnConfig;

        private UserUnitRespawnControlAspect UnitRespawnAspect { get; set; }
        [SerializeField]
        private GameObject pickedHeroFrame;

        /// <summary>
        /// Read once per Initialize; drives the power badge.
        /// </summary>
        private int characterChipsCount;

        private IUserDataAspect userDataAspect;

        /// <summary>
        /// Seconds until this character can respawn. Update lowers it every frame, so it goes
        /// negative once the wait is over. It starts at 0 when there is no respawn aspect.
        /// </summary>
        private float lastRespawnTime;

        /// <summary>
        /// Static, so every button reads and writes the same value, and only the button whose
        /// PlayFabId matches shows pickedHeroFrame.
        /// </summary>
        private static string SelectedCharacterId { get; set; }

        public void Initialize(GameObjectConfig characterConfig, Sprite characterSprite, UserUnitRespawnControlAspect unitRespawnAspect, SwitchCharacterVisualControl switchVisualControl)
        {
            selfImage.sprite = characterSprite;

            // Resets grayscale for reused buttons. Because the material is per-instance after
            // InstantiateMaterial, this affects only this button.
            selfImage.material.SetFloat("_IsGrayscale", 0);


            CharacterConfig = characterConfig;

            visualControl = switchVisualControl;

            UnitRespawnAspect = unitRespawnAspect;

            lastRespawnTime = UnitRespawnAspect != null ? UnitRespawnAspect.GetNextRespawnTime(characterConfig) : 0;

            characterChipsCount = SolleTia.BackEnd.PlayFabUpgradeCharacteristicsCtrl.Instance.GetSettedChipsCount(CharacterConfig.PlayFabId);

            // Stays null if the aspect or its owner is missing; ProceedReviweBlock then always
            // treats the paid respawn as unaffordable.
            userDataAspect = unitRespawnAspect?.Owner?.GetActiveAspect<IUserDataAspect>();

            SetCharacterPowerBlock();

            // The free badge appears only for a character in the current hero rotation that the
            // player does not own.
            if (PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(characterConfig.PlayFabId) &&
                !PlayFabCharacterCtrl.AvaileableCharacters.Contains(characterConfig.PlayFabId))
            {
                freeCharacterObject.SetActive(true);
            }

            // First draw of the respawn state. If lastRespawnTime is within 0.5 of the stored last
            // value, for example 0, nothing is redrawn and the button keeps its green start state.
            ProceedReviweBlock(lastRespawnTime);

            if (UnitRespawnAspect != null && CharacterConfig != null)
            {
                int penaltyCount = UnitRespawnAspect.GetCharacterPenaltiesCount(CharacterConfig);

                penaltyBlock.SetActive(penaltyCount > 0);

                penaltyCountText.text = $"x{penaltyCount}";

                // A penalty badge takes priority over the free badge; WriteFreeCharactersBlock
                // also stops early while the penalty badge is shown.
                if (penaltyBlock.activeSelf && freeCharacterObject.activeSelf)
                {
                    freeCharacterObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows the badge when chips are set and hides it at zero. The count text is written only
        /// when the badge switches from hidden to shown.
        /// </summary>
        private void SetCharacterPowerBlock()
        {
            if (characterChipsCount > 0)
            {
                if (!characterPowerBlock.activeSelf)
                {
                    characterPowerBlock.SetActive(true);
                    characterPowerText.text = characterChipsCount.ToString();
                }
            }
            else if (characterPowerBlock.activeSelf)
            {
                characterPowerBlock.SetActive(false);
            }
        }

        [UsedImplicitly]
        void Update()
        {
            // Real frame time is subtracted without clamping; any value at or below zero means
            // ready.
            lastRespawnTime -= Time.deltaTime;

            WriteFreeCharactersBlock();

            ProceedReviweBlock(lastRespawnTime);

            // Resolves the shared selected id lazily. If this button was initialized without an
            // aspect, it fetches and caches the local user's respawn aspect, which later redraws
            // also use.
            if (string.IsNullOrEmpty(SelectedCharacterId))
            {
                if (UnitRespawnAspect != null)
                {
                    SelectedCharacterId = UnitRespawnAspect?.SelectedCharacter?.PlayFabId;
                }
                else
                {
                    InGameUser localUser = SharedSingletons.Game.InGameUsers.LocalUser;

                    var userUnitRespawnControlAspect = localUser?.UserObject?.GetUserObject()
                        .GetActiveAspect<IUnitRespawnControlAspect>();

                    if (userUnitRespawnControlAspect != null)
                    {
                        UnitRespawnAspect = userUnitRespawnControlAspect as UserUnitRespawnControlAspect;

                        SelectedCharacterId = UnitRespawnAspect?.SelectedCharacter?.PlayFabId;
                    }
                }
            }

            if (!string.IsNullOrEmpty(SelectedCharacterId))
            {
                pickedHeroFrame.SetActive(CharacterConfig.PlayFabId == SelectedCharacterId);
            }
        }

        /// <summary>
        /// Gives this image its own material copy so that setting _IsGrayscale does not recolour
        /// every button that shares the prefab material.
        /// </summary>
        public void InstantiateMaterial()
        {
            Material mat = Instantiate(selfImage.material);
            selfImage.material = mat;
        }

        /// <summary>
        /// Time value at the last redraw, used to throttle ProceedReviweBlock.
        /// </summary>
        float lastReviweTimeValue;

        /// <summary>
        /// Starts true so the first switch into countdown swaps in the yellow sprite, and the green
        /// sprite is only reapplied after a countdown.
        /// </summary>
        bool lastButtonGreenState = true;

        [SerializeField]
        private Text selectCharacterButtonText;

        [SerializeField]
        private Image buttonImage;

        [SerializeField]
        private Sprite greenButtonSprite;

        [SerializeField]
        private Sprite yellowButtonSprite;

        private void ProceedReviweBlock(float timeToRespawn)
        {
            // Redraws only when the time has moved by at least 0.5 s. For example, with a stored
            // value of 10.0, a call with 9.6 is skipped and 9.4 is drawn.
            if (Mathf.Abs(lastReviweTimeValue - timeToRespawn) < 0.5f)
            {
                return;
            }

            lastReviweTimeValue = timeToRespawn;
            if (timeToRespawn <= 0)
            {
                // Runs only on the change from countdown to ready, so the text and sprite are not
                // rewritten every redraw.
                if (!lastButtonGreenState)
                {
                    lastButtonGreenState = true;

                    selfImage.material.SetFloat("_IsGrayscale", 0);

                    selectCharacterButtonText.text = Localization.Get("switch_character_ok");

                    buttonImage.sprite = greenButtonSprite;
                }
            }
            else
            {
                int price = UnitRespawnAspect.GetCharacterRespawnPrice(CharacterConfig);

                // Example: 125.7 s gives minutes 2 and seconds floor(125.7 - 120) = 5, shown as
                // "02 : 05".
                int minutesCount = Mathf.FloorToInt(lastReviweTimeValue / 60f);
                int secondsCount = Mathf.FloorToInt(lastReviweTimeValue - minutesCount * 60f);

                selectCharacterButtonText.text = $"{minutesCount.ToString("00")} : {secondsCount.ToString("00")}";


                // Lifted comparison: with no user data aspect, price <= null is false, so gray
                // becomes 1.
                int gray = (price <= userDataAspect?.MoneyCount) ? 0 : 1;

                // Even when affordable, the portrait stays gray while the paid-respawn cooldown
                // (NextRespawnByMoneyTime) is still ahead of total game time.
                if (gray == 0 && UnitRespawnAspect.NextRespawnByMoneyTime - SharedSingletons.Game.InGameTime.TotalGameTime > 0)
                {
                    gray = 1;
                }

                selfImage.material.SetFloat("_IsGrayscale", gray);

                if (lastButtonGreenState)
                {
                    lastButtonGreenState = false;

                    buttonImage.sprite = yellowButtonSprite;
                }
            }

            // The power badge is refreshed on each accepted redraw, not on every frame.
            SetCharacterPowerBlock();
        }

        /// <summary>
        /// Seconds left at the last rotation timer redraw, used for the same 0.5 s throttle.
        /// </summary>
        private float lastFreeCharacterTimeValue;

        private void WriteFreeCharactersBlock()
        {
            if (penaltyBlock.activeSelf)
            {
                return;
            }

            if (freeCharacterObject.activeSelf && freeCharacterTimerText.gameObject.activeSelf)
            {

                // Time left until the hero rotation changes, taken against server time rather than
                // the local clock.
                var timeLeft = PlayFabHeroRotationCtrl.Instance.TimeToSwitchRotation - PlayFabCtrl.ServerTime;


                // Once the rotation has expired, the timer text is hidden; the check above then
                // fails on later frames, so it is not redrawn.
                if (timeLeft.TotalSeconds < 0)
                {
                    freeCharacterTimerText.gameObject.SetActive(false);

                    return;
                }

                if (Mathf.Abs((lastFreeCharacterTimeValue - (float)timeLeft.TotalSeconds)) > 0.5f)
                {
                    lastFreeCharacterTimeValue = (float)timeLeft.TotalSeconds;
                    freeCharacterTimerText.text = StringFormatHelper.TimeSpanForGay(timeLeft);
                }
            }
        }

        /// <summary>
        /// Button callback. It sets the shared id first, so the highlight moves on the next Update
        /// whatever the switch request does.
        /// </summary>
        [UsedImplicitly]
        public void SelectCharacter()
        {
            SelectedCharacterId = CharacterConfig.PlayFabId;

            visualControl.SwitchCharacter(CharacterConfig);
        }

        /// <summary>
        /// Button callback for a paid respawn. It also makes the whole panel non-interactable for
        /// TimeToBeNotInteractable seconds, so further taps in that window are ignored.
        /// </summary>
        [UsedImplicitly]
        public void ReviweCharacterByMoney()
        {
            SelectedCharacterId = CharacterConfig.PlayFabId;

            visualControl.BuyCharacter(CharacterConfig);

            visualControl.DisableCanvasGroup();
        }
    }
}
