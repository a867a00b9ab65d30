/*
 * Runs the progress tab of the match result screen, revealing the match bonuses from
 * FinishGameInfoContainer.Bonuses one grid element at a time. Each element is added only when the
 * previous one finishes: an unreceived bonus chains straight on, while a received one first runs
 * its counter, and Update animates the experience and token labels toward running totals. After
 * the last bonus, total experience goes to the road map, and the presentation ends at once when
 * there is no level-up, otherwise when a road map reports its progress finished. That road-map
 * signal also unlocks pressing the ad and premium bonuses. Because bonusHandlers.Count is used as
 * the index of the next bonus, elements must be added strictly in sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SolleTia.BackEnd;
using Core.GameLogic.SessionFinisher;
using static Core.Client;
using Core.Helpers;
using UI.ResultScreen;
using UI.UGUI;
using UGUI = UI.UGUI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class PlayerProgressPanel : MonoBehaviour, IFinishBoardTabPanel
    {
        #region Exposed to inspector
        [Header("Progress line"), SerializeField]
        protected FinishBoardRoadMapController roadMapController;
        [SerializeField]
        protected FinishBoardChipsRoadmapController chipsRoadMapController;
        /// <summary>
        /// Duration passed to roadMapController.AddExperienceProgress once all bonuses have been
        /// shown.
        /// </summary>
        [SerializeField]
        protected float roadMapLevelAnimationTime = 3.0f;

        [Header("Bonus handlers UI settings"), SerializeField]
        protected float availableBonusHandlerVerticalOffset = 50.0f;
        [SerializeField]
        protected int bonusHandlersSpacing       = 10;
        [SerializeField]
        protected int bonusHandlerWidth          = 225;

        [Header("Internal UI elements"), SerializeField]
        protected ProgressBonusGrid progressBonusGrid;
        [SerializeField]
        protected GameObject availableBonusHandlerPrefab;
        [SerializeField]
        protected GameObject progressBonusHandlerPrefab;
        [SerializeField]
        protected GameObject bonusHandlersPosition;

        [SerializeField]
        protected Text experienceBonusText;
        [SerializeField]
        protected Text detailsBonusText;

        /// <summary>
        /// Used for all four counter labels while a counter runs; ConfigureColors(false) restores
        /// the defaults.
        /// </summary>
        [SerializeField]
        protected Color countInProgressColor;
        [SerializeField]
        protected Color experienceDefaultColor;
        /// <summary>
        /// Applies only to the details label; the fight and victory total labels fall back to
        /// experienceDefaultColor.
        /// </summary>
        [SerializeField]
        protected Color detailsDefaultColor;

        [SerializeField]
        protected Text fightTokensText;
        [SerializeField]
        protected Text victoryTokensText;

        [SerializeField]
        protected GameObject victoryTagsObject;
        [SerializeField]
        protected GameObject fightTagsObject;

        /// <summary>
        /// RefreshActiveObjects shows these blocks only when the matching bank is above 0, and
        /// shows the timer texts below only when it is 0 or less.
        /// </summary>
        [SerializeField]
        protected GameObject victoryBankBlock, fightBankBlock;

        [SerializeField]
        protected Text timerFightTokensText;
        [SerializeField]
        protected Text timerVictoryTokensText;

        [SerializeField]
        protected Text fightTokensTotalText;
        [SerializeField]
        protected Text victoryTokensTotalText;

        #endregion


        #region Properties
        public FinishBoardRoadMapController ProgressLine 
        {
            get { return roadMapController; }
        }
        /// <summary>
        /// Invoked at the end of every OnEnable, on both the first show and re-enables.
        /// </summary>
        public Action<GameObject> OnPanelShow { get; set; }

        /// <summary>
        /// Set as soon as a rewarded ad is requested, whatever its result, so the ad bonus can be
        /// requested once per panel instance.
        /// </summary>
        protected bool adsUsed = false;
        protected bool presentationFinished = false;

        protected Action<GameObject> onPresentationFinishedCallback;

        /// <summary>
        /// Fired by FinishPresentation, which is reached from the bonus chain when there is no
        /// level-up and also from the road-map completion delegate.
        /// </summary>
        public Action<GameObject> OnPresentationFinished
        {
            get { return onPresentationFinishedCallback; }
            set { onPresentationFinishedCallback = value; }
        }
        #endregion


        #region Private fields

        /// <summary>
        /// Kept in the same order as FinishGameInfoContainer.Bonuses; its Count is the index of the
        /// next bonus to configure.
        /// </summary>
        protected List<ProgressBonusUIHandler> bonusHandlers = new List<ProgressBonusUIHandler>();
        /// <summary>
        /// Reset only in Awake, so the full state reset in OnEnable runs once per instance and
        /// later enables only restore the road map.
        /// </summary>
        protected bool initialized = false;

        /// <summary>
        /// Running target values that the labels count up to; the fight and victory values grow
        /// only for MatchBonus and WinMatchBonus bonuses.
        /// </summary>
        protected int currentExpValue   = 0;
        protected int currentDetailsValue = 0;
        protected int currentFightTokensValue = 0;
        protected int currentVictoryTokensValue = 0;

        /// <summary>
        /// Totals that grow with every bonus type, shown in the *TotalText labels.
        /// </summary>
        protected int currentFightTokensValueTotal = 0;
        protected int currentVictoryTokensValueTotal = 0;

        /// <summary>
        /// Share of each target already shown before the current bonus. Update displays target ×
        /// clamp(delta + dt, 0, 1). Example: shown 100 and a bonus adds 50 gives 0.667, so the
        /// label starts at 100 and reaches 150 once dt passes 0.333.
        /// </summary>
        protected float expCorrectingDelta = 0f;
        protected float detailsCorrectingDelta = 0f;
        protected float fightTokensCorrectingDelta = 0f;
        protected float victoryTokensCorrectingDelta = 0f;

        protected float fightTokensCorrectingDeltaTotal = 0f;
        protected float victoryTokensCorrectingDeltaTotal = 0f;

        /// <summary>
        /// Turned on by a bonus counter or a successful ad, and off by Update once dt reaches 1.
        /// </summary>
        protected bool counterEnabled = false;
        protected float animationProgressTime = 0f;
        /// <summary>
        /// Counter length in seconds, taken from the bonus handler or fixed at 2 for the ad reward.
        /// </summary>
        protected float counterAnimationDurationTime = 1f;

        /// <summary>
        /// Becomes true only when a road map reports experience progress finished, so bonus presses
        /// are ignored during the presentation.
        /// </summary>
        private bool canClickOnBonuses = false;
        #endregion


        #region Internal

        void Awake()
        {
            initialized = false;

            // Both road maps report completion through the same handler, which unlocks bonus
            // presses and finishes the presentation.
            roadMapController.onExpProgressFinishedDelegate = OnExpProgressFinishedDelegate;
            chipsRoadMapController.OnPresentationFinished = OnExpProgressFinishedDelegate;

            // The grid notifies these when an added element's animation starts and ends; the end
            // event drives the bonus chain.
            progressBonusGrid.elementAddDidStart            = OnAddElementDidStart;
            progressBonusGrid.elementAddDidEnd              = OnAddElementDidEnd;

        }

        void OnEnable()
        {
            if (!initialized)
            {
                // First enable after Awake: reset all counters and labels to zero before the bonus
                // chain begins.
                presentationFinished = false;

                initialized                 = true;
                currentExpValue             = 0;
                currentDetailsValue         = 0;
                expCorrectingDelta          = 0f;
                detailsCorrectingDelta      = 0f;
                fightTokensCorrectingDelta  = 0f;
                currentFightTokensValue     = 0;
                currentVictoryTokensValue   = 0;
                victoryTokensCorrectingDelta = 0f;

                counterEnabled              = false;
                animationProgressTime       = 0f;

                victoryTagsObject.SetActive(FinishGameInfoContainer.TotalVictoryTokens > 0 ? true : false);
                experienceBonusText.text    = currentExpValue.ToString();
                detailsBonusText.text       = currentDetailsValue.ToString();
                
                // The bank labels start at bank plus tokens taken from the bank, and Update
                // subtracts the counted tokens from that sum, so these labels count down.
                fightTokensText.text        = (FinishGameInfoContainer.FightTokensBank     + FinishGameInfoContainer.TotalFightTokensFromBank   - currentFightTokensValue).ToString();
                victoryTokensText.text      = (FinishGameInfoContainer.VictoryTokensBank    + FinishGameInfoContainer.TotalVictoryTokensFromBank - currentVictoryTokensValue).ToString();

                fightTokensTotalText.text   = currentFightTokensValue.ToString();
                victoryTokensTotalText.text = currentVictoryTokensValue.ToString();
                ConfigureColors(false);
                
                // Adds only the first bonus element; the rest follow from the grid and counter
                // callbacks.
                CreateBonusHandlers();
                roadMapController.InitializeProgressBar();
                roadMapController.ScrollToCurrentPlayerLevel();
            }
            else
            {
                // On re-enable the bonus elements are kept, so only the road map's saved state is
                // reapplied.
                roadMapController.RestoreProgressState();
            }

            RefreshActiveObjects();
            OnPanelShow?.Invoke(gameObject);
        }

        void Update()
        {
            if (counterEnabled)
            {
                // Normalised counter time from 0 to 1, shared by every label so they all finish
                // together.
                float dt = Mathf.Clamp01(animationProgressTime / counterAnimationDurationTime);
                float value = Mathf.Clamp(expCorrectingDelta + dt, 0f, 1f);
                // The cast to int truncates, so a label stays below the target until the value
                // reaches exactly 1.
                string textValue = ((int)((float)currentExpValue * value)).ToString();
                // Labels are written only on change, which avoids rebuilding the Text on every
                // frame.
                if (experienceBonusText.text != textValue)
                    experienceBonusText.text = textValue;
                
                float valueTotalFt = Mathf.Clamp(fightTokensCorrectingDeltaTotal + dt, 0f, 1f);
                string textValueTotalFt = ((int)((float)currentFightTokensValueTotal * valueTotalFt)).ToString(); 
                if (fightTokensTotalText.text != textValueTotalFt)
                    fightTokensTotalText.text = textValueTotalFt;
                
                float valueTotalVt = Mathf.Clamp(victoryTokensCorrectingDeltaTotal + dt, 0f, 1f);
                string textValueTotalVt = ((int)((float)currentVictoryTokensValueTotal * valueTotalVt)).ToString();
                if (victoryTokensTotalText.text != textValueTotalVt)
                    victoryTokensTotalText.text = textValueTotalVt;

                float valueFt      = Mathf.Clamp(fightTokensCorrectingDelta + dt, 0f, 1f);
                // Tokens counted so far; subtracting them from the bank sum makes the bank label
                // drop as the total rises.
                int   countInLabel = (int)((float)currentFightTokensValue * valueFt);

                string textFight = (FinishGameInfoContainer.FightTokensBank + FinishGameInfoContainer.TotalFightTokensFromBank - countInLabel).ToString();
                if (fightTokensText.text != textFight)
                    fightTokensText.text = textFight;

                float valueVt      = Mathf.Clamp(victoryTokensCorrectingDelta + dt, 0f, 1f);
                int   countOutLabel = (int)((float)currentVictoryTokensValue * valueVt);

                string textVictory = (FinishGameInfoContainer.VictoryTokensBank + FinishGameInfoContainer.TotalVictoryTokensFromBank - countOutLabel).ToString();

                if (victoryTokensText.text != textVictory)
                    victoryTokensText.text = textVictory;

                // The frame where dt reaches 1 has already drawn the final values, so stopping
                // here leaves the labels at their targets.
                if (dt >= 1f)
                {
                    ConfigureColors(false);
                    counterEnabled = false;
                }

                // Unscaled time keeps the count running even when Time.timeScale is 0.
                animationProgressTime += Time.unscaledDeltaTime;
            }
        }

        void OnAddElementDidStart(GameObject addedElement)
        {
            ;
        }

        void OnAddElementDidEnd(GameObject addedElement)
        {
            // Relies on ConfigureBonusProgressElement having already set up the handler on the
            // added element.
            var progressBonusUIHandler = addedElement.GetComponent<ProgressBonusUIHandler>();
            if (progressBonusUIHandler.IsReceivedBonus())
            {
                // A received bonus waits for its own counter; the chain continues from
                // OnFinishBonusProgressCounter.
                progressBonusUIHandler.StartCountBonuses();
            }
            else
            {
                FinishGameBonusesContainer availableBonuses = FinishGameInfoContainer.Bonuses;
                // An unreceived bonus has no counter to wait for, so the next element is added
                // right away.
                if (bonusHandlers.Count < availableBonuses.Count)
                {
                    GameObject progressBonusElement = availableBonuses[bonusHandlers.Count].Received ? progressBonusHandlerPrefab : availableBonusHandlerPrefab;

                    progressBonusGrid.AddGridElement(progressBonusElement, ConfigureBonusProgressElement);
                }
                else
                {
                    // The last element was an unreceived bonus, so finish here the same way as in
                    // OnFinishBonusProgressCounter.
                    experienceBonusText.text = FinishGameInfoContainer.TotalExperience.ToString();
                    ConfigureColors(false);
                    roadMapController.AddExperienceProgress(FinishGameInfoContainer.TotalExperience, roadMapLevelAnimationTime, false, 0);
                    // With a level-up the presentation waits for the road map's completion
                    // delegate instead.
                    if (FinishGameInfoContainer.LevelUp.Equals(false))
                    {
                        FinishPresentation();
                    }
                }
            }

            RefreshActiveObjects();
        }

        void CreateBonusHandlers()
        {
            FinishGameBonusesContainer allBonuses = FinishGameInfoContainer.Bonuses;
            // With no bonus container the method returns without starting the chain, feeding the
            // road map or finishing the presentation.
            if (allBonuses == null)
                return;

            // The ads bonus is dropped before anything is counted or shown when no rewarded ad is
            // ready.
            if (allBonuses.ContainsAdsBonus && !SolleTia.BackEnd.AdsCtrl.IsReadyRewardedAd(true))
            {
                allBonuses.RemoveAdsBonus();
            }

            if (allBonuses.Count > 0)
            {
                GameObject progressBonusElement = allBonuses[0].Received ? progressBonusHandlerPrefab : availableBonusHandlerPrefab;
                progressBonusGrid.AddGridElement(progressBonusElement, ConfigureBonusProgressElement);
            }
            else
            {
                // No bonuses to show: finish at once unless a level-up is pending; the road map
                // receives no experience on this path.
                if (FinishGameInfoContainer.LevelUp.Equals(false))
                {
                    FinishPresentation();
                }
            }
        }

        void ConfigureBonusProgressElement(GameObject progressBonusElement)
        {
            var progressBonusHandler = progressBonusElement.GetComponent<ProgressBonusUIHandler>();
            // bonusHandlers.Count is read before the Add below, so the nth call configures bonus
            // n.
            var progressBonus        = FinishGameInfoContainer.Bonuses[bonusHandlers.Count];

            progressBonusHandler.InitializeWithProgressBonus(progressBonus);

            progressBonusHandler.onCounterEndCallback = OnFinishBonusProgressCounter;
            progressBonusHandler.onCounterStartCallback = OnStartBonusProgressCounter;
            progressBonusHandler.onBonusPressedCallback = OnAvailableBonusPressed;

            bonusHandlers.Add(progressBonusHandler);
        }

        void OnFinishBonusProgressCounter(ProgressBonusUIHandler handler)
        {
            FinishGameBonusesContainer availableBonuses = FinishGameInfoContainer.Bonuses;
            // The handler's position in the list equals its bonus index, because both lists grow
            // in the same order.
            int index = bonusHandlers.IndexOf(handler);

            if (index < availableBonuses.Count - 1)
            {
                GameObject progressBonusElement = FinishGameInfoContainer.Bonuses[index + 1].Received ? progressBonusHandlerPrefab : availableBonusHandlerPrefab;

                progressBonusGrid.AddGridElement(progressBonusElement, ConfigureBonusProgressElement);
            }
            else
            {
                experienceBonusText.text = FinishGameInfoContainer.TotalExperience.ToString();
                // The bank labels are set to the bank values alone here, without the
                // tokens-from-bank term used in OnEnable and Update.
                fightTokensText.text     = FinishGameInfoContainer.FightTokensBank.ToString();
                victoryTokensText.text   = FinishGameInfoContainer.VictoryTokensBank.ToString();


                ConfigureColors(false);
                roadMapController.AddExperienceProgress(FinishGameInfoContainer.TotalExperience, roadMapLevelAnimationTime, false, 0);
                if (FinishGameInfoContainer.LevelUp.Equals(false))
                {
                    FinishPresentation();
                }
            }
        }

        /// <summary>The share of the value after a bonus that was shown before it; 0 when both are 0.</summary>
        private static float CorrectingDelta(int shown, int added)
        {
            // Example: shown 30, added 10 gives 30/40 = 0.75.
            return shown + added == 0 ? 0f : (float)shown / (shown + added);
        }

        void OnStartBonusProgressCounter(ProgressBonusUIHandler handler)
        {
            ConfigureColors(true);
            // The deltas must be computed from the values before this bonus is added to them
            // below.
            expCorrectingDelta         = CorrectingDelta(currentExpValue, handler.GetExperienceAmount());

            // Only a match bonus counts fight tokens into the bank label; for other types a delta
            // of 1 keeps that label fixed at its current value.
            if (handler.BonusType == FinishGameBonusType.MatchBonus)
            {
                fightTokensCorrectingDelta = CorrectingDelta(currentFightTokensValue, handler.GetFightTokensAmount());
                currentFightTokensValue  += handler.GetFightTokensAmount();
            }
            else
            {
                fightTokensCorrectingDelta = 1f;
            }

            if (handler.BonusType == FinishGameBonusType.WinMatchBonus)
            {
                victoryTokensCorrectingDelta = CorrectingDelta(currentVictoryTokensValue, handler.GetVictoryTokensAmount());
                currentVictoryTokensValue += handler.GetVictoryTokensAmount();
            }
            else
            {
                victoryTokensCorrectingDelta = 1f;
            }

            // The total labels count tokens from every bonus type, not only matching ones.
            victoryTokensCorrectingDeltaTotal = CorrectingDelta(currentVictoryTokensValueTotal, handler.GetVictoryTokensAmount());
            fightTokensCorrectingDeltaTotal   = CorrectingDelta(currentFightTokensValueTotal, handler.GetFightTokensAmount());

            currentExpValue          += handler.GetExperienceAmount();

            currentFightTokensValueTotal += handler.GetFightTokensAmount();
            currentVictoryTokensValueTotal += handler.GetVictoryTokensAmount();

            animationProgressTime = 0f;
            counterAnimationDurationTime = handler.GetCounterAnimationDuration();
            counterEnabled        = true;

            // Visibility may change as soon as a counter starts, so the tag and bank objects are
            // refreshed here.
            RefreshActiveObjects();
        }

        void OnAvailableBonusPressed(ProgressBonusUIHandler handler)
        {
            // Presses are ignored until the experience progress has finished.
            if (!canClickOnBonuses)
            {
                return;
            }

            bool anyCounterInProgress = false;
            // A press is also ignored while any bonus counter is still running.
            foreach (ProgressBonusUIHandler bonusHandler in bonusHandlers)
            {
                if (bonusHandler.IsBonusCounterInProgress())
                {
                    anyCounterInProgress = true;
                    break;
                }
            }

            if (!anyCounterInProgress)
            {
                if (handler.IsAdvertisementBonus && !adsUsed)
                {
                    // The PostCombatAds type is sent as its string name; the result arrives in
                    // ShowingAdCallBack.
                    AdsCtrl.ShowRewardedAds(new AdsFunctionParameter { Type = AdsCtrl.AdsType.PostCombatAds.ToString() }, ShowingAdCallBack);
                    adsUsed = true;
                }
                else if (handler.IsPremiumBonus)
                {
                    Core.Metrica.Metrica.ReportEventShopEnter("BattlePremiumBonus");

                    // The redirect-to-shop preference is written before ExitToMenu leaves the
                    // result screen.
                    PlayerPrefs.SetInt(WindowManager.RedirectToShopKey(), 0);

                    ClientController.ExitToMenu();
                }
            }
            RefreshActiveObjects();
        }
        private void ShowingAdCallBack(bool result)
        {
            // A failed or skipped ad changes nothing, and adsUsed remains set.
            if (!result)
            {
                return;
            }
            AdsCtrl.SaveLastSawAdsTime();
            // AdsBonus is used without a null check, so this path expects an advertisement bonus
            // to still be in the list.
            FinishGameBonus AdsBonus = FinishGameInfoContainer.Bonuses.FirstOrDefault(bonus => bonus.IsAdvertisementBonus);

            // Only the fight-token total gets a new delta and target; the other labels animate
            // with the deltas left from the last bonus counter.
            fightTokensCorrectingDeltaTotal = (float)currentFightTokensValueTotal / (FinishGameInfoContainer.TotalFightTokens + AdsBonus.FightTokens);

            currentFightTokensValueTotal += AdsBonus.FightTokens;

            AdsBonus.SubmitIsReceived();

            // Restarts the shared counter so Update animates the ad reward into the labels.
            animationProgressTime = 0f;
            counterAnimationDurationTime = 2; //ad counter duration - 2 seconds
            counterEnabled = true;

            ProgressBonusUIHandler advertisementBonusHandler = bonusHandlers.Find(item => item.IsAdvertisementBonus);

            if (advertisementBonusHandler != null)
            {
                // Switches the ad element's visual state now that its bonus is received.
                advertisementBonusHandler.SwitchNonReceivedBonusState();
            }

            RefreshActiveObjects();
        }
        void ConfigureColors(bool counterInProgress)
        {
            experienceBonusText.color    = counterInProgress ? countInProgressColor : experienceDefaultColor;
            fightTokensTotalText.color   = counterInProgress ? countInProgressColor : experienceDefaultColor;
            victoryTokensTotalText.color = counterInProgress ? countInProgressColor : experienceDefaultColor;
            detailsBonusText.color       = counterInProgress ? countInProgressColor : detailsDefaultColor;
        }

        void FinishPresentation()
        {
            presentationFinished = true;
            // Sets the flag before invoking the callback, so PresentationFinished is already true
            // inside listeners.
            onPresentationFinishedCallback?.Invoke(gameObject);
        }

        void OnExpProgressFinishedDelegate()
        {
            // Enabled before finishing so listeners of OnPresentationFinished can rely on bonus
            // presses working.
            canClickOnBonuses = true;
            FinishPresentation();
        }

        /// <summary>
        /// Called after every state change, re-deriving each object's visibility from the current
        /// container values.
        /// </summary>
        private void RefreshActiveObjects()
        {
            fightTagsObject.SetActiveSafe(FinishGameInfoContainer.TotalFightTokens > 0);
            victoryTagsObject.SetActiveSafe(FinishGameInfoContainer.TotalVictoryTokens > 0);

            fightBankBlock.SetActiveSafe(FinishGameInfoContainer.FightTokensBank > 0);
            victoryBankBlock.SetActiveSafe(FinishGameInfoContainer.VictoryTokensBank > 0);

            timerFightTokensText.SetGameObjectActiveSafe(FinishGameInfoContainer.FightTokensBank <= 0);
            timerVictoryTokensText.SetGameObjectActiveSafe(FinishGameInfoContainer.VictoryTokensBank <= 0);

            // When a bank is empty, its timer shows the time until the next daily reward; both
            // timers use the same time span.
            if (timerFightTokensText.gameObject.activeSelf)
            {
                timerFightTokensText.text = StringFormatHelper.TimeSpanForGay(PlayFabDailyRewardsCtrl.GetNextRewardTimeSpan(), false, 2u);
            }

            if (timerVictoryTokensText.gameObject.activeSelf)
            {
                timerVictoryTokensText.text = StringFormatHelper.TimeSpanForGay(PlayFabDailyRewardsCtrl.GetNextRewardTimeSpan(), false, 2u);
            }
        }
        #endregion


        #region IFinishBoardTabPanel implementation
        public FinishBoardTabType GetPanelTabType()
        {
            return FinishBoardTabType.PlayerProgressTab;
        }

        public bool PresentationFinished()
        {
            return presentationFinished;
        }

        /// <summary>
        /// This tab is always available, interruptible and auto-presented.
        /// </summary>
        public bool IsAvaialble()
        {
            return true;
        }

        public bool CouldBeInterrupted()
        {
            return true;
        }

        public bool ShouldBeAutoPresented()
        {
            return true;
        }

        /// <summary>
        /// Nothing to release when this tab is dismissed.
        /// </summary>
        public void OnDismissTabPanel()
        {

        }
        #endregion
    }
}
