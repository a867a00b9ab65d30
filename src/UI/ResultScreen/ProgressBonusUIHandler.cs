/*
 * Drives one bonus card on the result screen. InitializeWithProgressBonus must run first, since
 * Update, LateUpdate and the getters read the stored bonus. It hides every amount element, then
 * shows the experience, token and type visuals that the bonus calls for. An unreceived bonus shows
 * an action prompt until a press leads to SwitchNonReceivedBonusState. StartCountBonuses arms a
 * counter that Update advances from zero to the bonus amounts over counterAnimationTime, raising
 * start and end callbacks. Update flags a sound when a shown number changes, and LateUpdate plays
 * at most one click per minCounterTime.
 */
#region Using Directives

using Assets.Scripts.UI.ResultScreen;
using Core.GameLogic.SessionFinisher;
using System;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace UI.ResultScreen
{
    public class ProgressBonusUIHandler : MonoBehaviour
    {
        #region Serialized Variables
        
        /// <summary>
        /// Shown only while the bonus is not received; ConfigureWithBonusType picks the ad or
        /// premium variant.
        /// </summary>
        [Header("Switching type elements")]
        [SerializeField]
        protected GameObject nonReceivedAdsBonusSprite;

        [SerializeField]
        protected GameObject nonReceivedPremuiumBonusSprite;

        [SerializeField]
        protected GameObject nonReceivedBonusActionText;
        
        [Header("Settings")]
        [SerializeField]
        protected float counterAnimationTime = 0;

        /// <summary>
        /// One clip is picked at random for each sound that plays.
        /// </summary>
        [SerializeField]
        protected AudioClip[] counterSounds;

        [SerializeField]
        protected AudioSource audioSource;

        /// <summary>
        /// Colour of every amount while a count runs. Afterwards experience text uses
        /// experienceDefaultColor, and details and all token texts use detailsDefaultColor.
        /// </summary>
        [SerializeField]
        protected Color countInProgressColor;

        [SerializeField]
        protected Color experienceDefaultColor;

        [SerializeField]
        protected Color detailsDefaultColor;
        
        /// <summary>
        /// Applied to backSprite only for a received best-player bonus.
        /// </summary>
        [SerializeField]
        protected Color bestPlayerSpriteColor;

        /// <summary>
        /// Minimum unscaled seconds between two counter sounds. Changes that arrive faster merge
        /// into the next allowed sound.
        /// </summary>
        [SerializeField]
        protected float minCounterTime = 0.05f;
        
        [SerializeField] 
        protected Image backSprite;

        [Header("UI elements")]
        [SerializeField]
        protected Text experienceBonusText;

        [SerializeField]
        protected Text detailsBonusText;
        
        [SerializeField]
        protected Text bonusTypeText;

        [SerializeField]
        protected Text timeoutLabelText;

        /// <summary>
        /// Big shows the token kind when exactly one of fight and victory tokens is positive.
        /// Otherwise silver shows fight tokens and gold shows victory tokens.
        /// </summary>
        [SerializeField]
        protected Text tokensBonusTextBig;

        [SerializeField]
        protected Text tokensBonusTextSilver;

        [SerializeField]
        protected Text tokensBonusTextGold;

        [Header("Icons")]
        [SerializeField]
        protected Image experienceIcon;

        [SerializeField]
        protected Image detailsIcon;

        [SerializeField]
        protected Image tokensGoldIconBig;

        [SerializeField]
        protected Image tokensSilverIconBig;

        [SerializeField]
        protected Image bestPlayerChestIcon;

        [SerializeField]
        protected Image winMatchChestIcon;

        [Header("Bonus type sprites")]
        [SerializeField]
        protected GameObject matchBonusSprite;

        [SerializeField]
        protected GameObject adsBonusSprite;

        [SerializeField]
        protected GameObject bestPlayerBonusSprite;

        [SerializeField]
        protected GameObject friendMatchBonusSprite;

        [SerializeField]
        protected GameObject premiumBonusSprite;

        [SerializeField]
        protected GameObject firstMatchBonusSprite;

        /// <summary>
        /// When a counter is unassigned, its text is set at once to the final "+N" instead of
        /// counting up.
        /// </summary>
        [SerializeField]
        protected UITokensCounter tokensCounterBig;

        [SerializeField]
        protected UITokensCounter tokensCounterGold;

        [SerializeField]
        protected UITokensCounter tokensCounterSilver;
        
        #endregion

        #region Public Variables

        /// <summary>
        /// Start fires from StartCountBonuses and end fires once from Update when progress reaches
        /// 1. Pressed fires only for a bonus not yet received.
        /// </summary>
        public Action<ProgressBonusUIHandler> onCounterEndCallback;
        public Action<ProgressBonusUIHandler> onCounterStartCallback;
        public Action<ProgressBonusUIHandler> onBonusPressedCallback;

        public FinishGameBonusType BonusType
        {
            get
            {
                return progressBonus.BonusType;
            }
        }

        public bool IsAdvertisementBonus
        {
            get
            {
                return progressBonus.IsAdvertisementBonus;
            }
        }
        
        public bool IsPremiumBonus
        {
            get
            {
                return progressBonus.BonusType == FinishGameBonusType.PremiumBonus;
            }
        }
        #endregion
        #region Protected Variables

        /// <summary>
        /// Hashed once so Animator parameters are set by integer id.
        /// </summary>
        protected static int ANIMATION_RECEIVE_BONUS = Animator.StringToHash("receiveBonus");
        protected static int ANIMATION_TIMEOUT_BONUS = Animator.StringToHash("timeoutBonus");
        protected static string BONUS_PREFIX = "+";

        /// <summary>
        /// Set by InitializeWithProgressBonus; SwitchNonReceivedBonusState flips its Received flag.
        /// </summary>
        protected FinishGameBonus progressBonus;
        protected Animator animator;

        /// <summary>
        /// True from StartCountBonuses until Update sees progress reach 1.
        /// </summary>
        protected bool counterEnabled;
        /// <summary>
        /// Unscaled seconds since counting began. It starts at 0, so the first frame shows zero.
        /// </summary>
        protected float animationDurationTime;
        /// <summary>
        /// Set in Update when a shown value changes and consumed by LateUpdate in the same frame.
        /// </summary>
        protected bool playCounterSound;
        protected float lastCounterSoundTime;

        protected bool actionEnabled = true;

        private int fightTokensCount;
        private int victoryTokensCount;

        #endregion

        #region Mono Methods

        /// <summary>
        /// Clears the timeout label every frame. While counting, experience shows Experience times
        /// progress, truncated and prefixed with "+": 120 with counterAnimationTime 2 after 0.5 s
        /// gives progress 0.25 and "+30". Zero experience shows "0". Big and silver counters set
        /// the sound flag when UpdateMe returns true, but the gold counter's result does not.
        /// Elapsed time is added after the check, so the end is seen on the first frame that starts
        /// at or past the full duration.
        /// </summary>
        private void Update()
        {
            if (timeoutLabelText != null)
            {
                timeoutLabelText.text = "";
            }

            if (progressBonus.Received && counterEnabled)
            {
                float progress = Mathf.Clamp01(animationDurationTime / counterAnimationTime);

                string experienceText = (progressBonus.Experience == 0) ? "0" : BONUS_PREFIX + (int)(progressBonus.Experience * progress);
                if (experienceBonusText.text != experienceText)
                {
                    experienceBonusText.text = experienceText;
                    playCounterSound = true;
                }
                
                
                if (tokensCounterBig != null && tokensCounterBig.UpdateMe())
                {
                    playCounterSound = true;
                }
                
                if (tokensCounterSilver != null && tokensCounterSilver.UpdateMe())
                {
                    playCounterSound = true;
                }
                
                if (tokensCounterGold != null)
                {
                    tokensCounterGold.UpdateMe();
                }

                if (progress >= 1.0f)
                {
                    // Colours and the flag are reset before the end callback, so the callback sees
                    // IsBonusCounterInProgress return false.
                    ConfigureColors(false);
                    counterEnabled = false;
                    onCounterEndCallback?.Invoke(this);
                }

                animationDurationTime += Time.unscaledDeltaTime;
            }
        }

        /// <summary>
        /// Runs after Update, so a flag set this frame is handled this frame.
        /// </summary>
        private void LateUpdate()
        {
            if (progressBonus.Received)
            {
                //sounds
                if (!playCounterSound || Time.unscaledTime - lastCounterSoundTime < minCounterTime)
                {
                    // A pending sound waits until minCounterTime has passed since the last one,
                    // and the flag stays set meanwhile.
                    return;
                }

                if (progressBonus.IsBestPlayerBonus)
                {
                    // Best-player bonuses play no counter sound; returning here leaves the flag
                    // set.
                    return;
                }

                lastCounterSoundTime = Time.unscaledTime;
                playCounterSound = false;
                if (counterSounds != null && counterSounds.Length > 0)
                {
                    // The integer overload of Random.Range excludes the upper bound, so every
                    // index is valid.
                    audioSource.PlayOneShot(counterSounds[UnityEngine.Random.Range(0, counterSounds.Length)]);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Does nothing for an unreceived bonus. Otherwise it resets elapsed time, switches to
        /// in-progress colours, fires the start callback and gives each token counter its target
        /// and duration. Fight 0 with victory 5 sends 5 to the big counter; fight 3 with victory 5
        /// sends 3 to silver and 5 to gold.
        /// </summary>
        public void StartCountBonuses()
        {
            if (progressBonus.Received)
            {
                counterEnabled = true;
                animationDurationTime = 0.0f;
                ConfigureColors(true);
                onCounterStartCallback?.Invoke(this);

                if ((progressBonus.FightTokens > 0 && progressBonus.VictoryTokens == 0) || (progressBonus.FightTokens == 0 && progressBonus.VictoryTokens > 0))
                {
                    if (tokensCounterBig != null)
                    {
                        tokensCounterBig.AddValue(Math.Max(progressBonus.VictoryTokens, progressBonus.FightTokens), counterAnimationTime);
                    }
                }
                else if (progressBonus.FightTokens > 0 || progressBonus.VictoryTokens > 0)
                {
                    if (progressBonus.FightTokens > 0 && tokensCounterSilver != null)
                    {
                        tokensCounterSilver.AddValue(progressBonus.FightTokens, counterAnimationTime);
                    }
                    
                    if (progressBonus.VictoryTokens > 0 && tokensCounterGold != null)
                    {
                        tokensCounterGold.AddValue(progressBonus.VictoryTokens, counterAnimationTime);
                    }
                }
            }
        }

        /// <summary>
        /// Returns without changes for a default-valued bonus. Otherwise it hides every amount text
        /// and icon first, so nothing from an earlier call stays visible, then stores the bonus and
        /// re-enables only what it needs. Assigned token counters start at 0 and count up later.
        /// </summary>
        public void InitializeWithProgressBonus(FinishGameBonus bonus)
        {
            if (bonus.Equals(default(FinishGameBonus)))
            {
                Debug.LogError("ProgressBonusUIHandler - non-initialized bonus passed!");
                return;
            }

            if (bestPlayerChestIcon != null)
            {
                bestPlayerChestIcon.enabled = bonus.IsBestPlayerBonus;
            }

            if (winMatchChestIcon != null)
            {
                winMatchChestIcon.enabled = false;
            }

            experienceBonusText.enabled = false;
            experienceIcon.enabled = false;

            detailsBonusText.enabled = false;
            detailsIcon.enabled = false;

            tokensBonusTextBig.SetGameObjectActiveSafe(false);
            tokensBonusTextGold.SetGameObjectActiveSafe(false);
            tokensBonusTextSilver.SetGameObjectActiveSafe(false);

            tokensGoldIconBig.EnableSafe(false);
            tokensSilverIconBig.EnableSafe(false);

            if (!bonus.Received)
            {
                // The Animator is fetched only here. SwitchNonReceivedBonusState uses it only when
                // Received is false, which is the case that reaches this line.
                animator = GetComponent<Animator>();
                animator.SetBool(ANIMATION_RECEIVE_BONUS, false);
            }

            progressBonus = bonus;

            counterEnabled = false;

            ConfigureWithBonusType(progressBonus.BonusType);
            
            // Exactly one token kind is positive: the big text shows it, and the gold or silver
            // icon is chosen by which kind it is.
            if ((progressBonus.FightTokens > 0 && progressBonus.VictoryTokens == 0) || (progressBonus.FightTokens == 0 && progressBonus.VictoryTokens > 0))
            {
                tokensBonusTextBig.SetGameObjectActiveSafe(true);
                tokensGoldIconBig.EnableSafe(progressBonus.VictoryTokens > 0);
                tokensSilverIconBig.EnableSafe(progressBonus.FightTokens > 0);
                
                if (tokensCounterBig == null)
                {
                    tokensBonusTextBig.text = "+" + Mathf.Max(progressBonus.VictoryTokens, progressBonus.FightTokens);
                }
                else
                {
                    tokensCounterBig.Initialize(tokensBonusTextBig, 0);
                } 
            }
            else if (progressBonus.FightTokens > 0 || progressBonus.VictoryTokens > 0)
            {
                if (progressBonus.FightTokens > 0)
                {
                    tokensBonusTextSilver.SetGameObjectActiveSafe(progressBonus.FightTokens > 0);

                    if (tokensCounterSilver == null)
                    {
                        tokensBonusTextSilver.text = "+" + progressBonus.FightTokens;
                    }
                    else
                    {
                        tokensCounterSilver.Initialize(tokensBonusTextSilver, 0);
                    }
                }


                if (progressBonus.VictoryTokens > 0)
                {
                    tokensBonusTextGold.SetGameObjectActiveSafe(progressBonus.VictoryTokens > 0);
                    
                    if (tokensCounterGold == null)   
                    { 
                        tokensBonusTextGold.text = "+" + progressBonus.VictoryTokens;
                    }
                    else
                    {
                        tokensCounterGold.Initialize(tokensBonusTextGold, 0);
                    }
                }
            }

            // Experience text and icon appear only for a positive amount.
            experienceBonusText.enabled = progressBonus.Experience > 0;
            experienceIcon.enabled = progressBonus.Experience > 0;

            // Resting colours; ConfigureColors changes nothing for an unreceived bonus.
            ConfigureColors(false);
        }

        public float GetCounterAnimationDuration()
        {
            return counterAnimationTime;
        }

        /// <summary>
        /// Returns 0 for a default-valued bonus.
        /// </summary>
        public int GetExperienceAmount()
        {
            if(progressBonus.Equals(default(FinishGameBonus)))
            {
                return 0;
            }

            return progressBonus.Experience;
        }

        public int GetDetailsAmount()
        {
            return 0;
        }

        public int GetFightTokensAmount()
        {
            return progressBonus.FightTokens;
        }

        public int GetVictoryTokensAmount()
        {
            return progressBonus.VictoryTokens;
        }

        public bool IsReceivedBonus()
        {
            return progressBonus.Received;
        }

        /// <summary>
        /// Acts once: after Received becomes true, later calls do nothing. It sets the animator's
        /// receive flag and redraws the type visuals as received.
        /// </summary>
        public void SwitchNonReceivedBonusState()
        {
            if (!progressBonus.Received)
            {
                progressBonus.Received = true;
                animator.SetBool(ANIMATION_RECEIVE_BONUS, true);
                ConfigureWithBonusType(progressBonus.BonusType);
            }
        }

        public bool IsBonusCounterInProgress()
        {
            return progressBonus.Received && counterEnabled;
        }

        /// <summary>
        /// Advertisement bonuses ignore presses while actionEnabled is false, and received bonuses
        /// never raise the callback.
        /// </summary>
        public void OnAvailableBonusPressed()
        {
            if (progressBonus.IsAdvertisementBonus && !actionEnabled)
            {
                return;
            }

            if (onBonusPressedCallback != null && !progressBonus.Received)
            {
                onBonusPressedCallback(this);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Received: hides every type sprite and the prompt, then shows the sprite for sourceType
        /// with its localized title, and an unlisted type gets an empty title. Unreceived: shows
        /// the prompt, and only the premium and ad types get a sprite and title.
        /// </summary>
        private void ConfigureWithBonusType(FinishGameBonusType sourceType)
        {
            if (progressBonus.Received)
            {
                SafeEnableObject(nonReceivedBonusActionText, false);
                SafeEnableObject(matchBonusSprite, false);
                SafeEnableObject(adsBonusSprite, false);
                SafeEnableObject(bestPlayerBonusSprite, false);
                SafeEnableObject(friendMatchBonusSprite, false);
                SafeEnableObject(premiumBonusSprite, false);
                SafeEnableObject(firstMatchBonusSprite, false);
                
                switch (sourceType)
                {
                    case FinishGameBonusType.AdvertisementBonus:
                        SafeEnableObject(adsBonusSprite, true);
                        bonusTypeText.text = Localization.Get("finishboard_bonustype_ads", true);
                        break;
                    
                    case FinishGameBonusType.BestPlayerBonus:
                        SafeEnableObject(bestPlayerBonusSprite, true);
                        // Only the best-player case tints the card background.
                        backSprite.color = bestPlayerSpriteColor;
                        bonusTypeText.text = Localization.Get("finishboard_bonustype_best_player", true);
                        break;

                    case FinishGameBonusType.WinMatchBonus:
                        // Win-match shows the best-player sprite with the victory text.
                        SafeEnableObject(bestPlayerBonusSprite, true);
                        bonusTypeText.text = Localization.Get("ingame_victory_message", true);
                        break;

                    case FinishGameBonusType.FriendMatchBonus:
                        SafeEnableObject(friendMatchBonusSprite, true);
                        bonusTypeText.text = Localization.Get("finishboard_bonustype_friend_match", true);
                        break;

                    case FinishGameBonusType.MatchBonus:
                        SafeEnableObject(matchBonusSprite, true);
                        bonusTypeText.text = Localization.Get("finishboard_bonustype_match", true);
                        break;

                    case FinishGameBonusType.PremiumBonus:
                        SafeEnableObject(premiumBonusSprite, true);
                        bonusTypeText.text = Localization.Get("finishboard_bonustype_premium", true);
                        break;

                    case FinishGameBonusType.FirstMatchBonus:
                        SafeEnableObject(firstMatchBonusSprite, true);
                        bonusTypeText.text = Localization.Get("finishboard_bonustype_first_match", true);
                        break;

                    default:
                        bonusTypeText.text = "";
                        break;
                }
            }
            else
            {
                SafeEnableObject(nonReceivedBonusActionText, true);
                SafeEnableObject(adsBonusSprite, false);
                SafeEnableObject(premiumBonusSprite, false);
                SafeEnableObject(nonReceivedAdsBonusSprite, false);
                SafeEnableObject(nonReceivedPremuiumBonusSprite, false);

                if (sourceType == FinishGameBonusType.PremiumBonus)
                {
                    SafeEnableObject(nonReceivedPremuiumBonusSprite, true);
                    bonusTypeText.text = Localization.Get("finishboard_bonustype_premium", true);
                    // The prompt object needs a Text component; its text names the premium action
                    // here and the ad action below.
                    nonReceivedBonusActionText.GetComponent<Text>().text = Localization.Get("finish_board_premium_action_title", true);
                }
                else if (sourceType == FinishGameBonusType.AdvertisementBonus)
                {
                    SafeEnableObject(nonReceivedAdsBonusSprite, true);
                    bonusTypeText.text = Localization.Get("finishboard_bonustype_ads", true);
                    nonReceivedBonusActionText.GetComponent<Text>().text = Localization.Get("finish_board_ads_action_title", true);
                }
                else
                {
                    bonusTypeText.text = "";
                }
            }
        }

        private void ConfigureColors(bool counterInProgress)
        {
            if (progressBonus.Received)
            {
                experienceBonusText.color = counterInProgress ? countInProgressColor : experienceDefaultColor;
                detailsBonusText.color = counterInProgress ? countInProgressColor : detailsDefaultColor;

                tokensBonusTextSilver.color = counterInProgress ? countInProgressColor : detailsDefaultColor;
                tokensBonusTextGold.color = counterInProgress ? countInProgressColor : detailsDefaultColor;
                tokensBonusTextBig.color = counterInProgress ? countInProgressColor : detailsDefaultColor;
            }
        }

        /// <summary>
        /// The null check lets any optional serialized object stay unassigned.
        /// </summary>
        private void SafeEnableObject(GameObject obj, bool enable)
        {
            if (obj != null)
            {
                obj.SetActive(enable);
            }
        }
        #endregion
    }
}
