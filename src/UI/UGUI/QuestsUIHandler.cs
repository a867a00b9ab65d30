/*
 * Fills one quest row on the quests screen and keeps it in step with that quest's state. SetQuest
 * is the main entry point. It initializes the ads button once, then sets the labels, progress bar,
 * stars and button listeners from the given InGameQuest, and routes claim and swap clicks to the
 * PlayFab quests controller. AnimateProgress later replays a progress change from one value to
 * another and shows the claim button if the quest has become finished. Ad clicks and ad results
 * flip BustedByAds and notify the callback passed to SetQuest, so the owner can track a pending ad
 * request.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class QuestsUIHandler : MonoBehaviour
    {
        [SerializeField] private Text titleLabel;

        [SerializeField] private Text descriptionLabel;

        [SerializeField] private Text progressLabel;

        [SerializeField] private Text revardLabel;

        [SerializeField] private Image progressSprite;

        [SerializeField] private GameObject newChallengeMark;

        [SerializeField] private Transform contentPos;

        [SerializeField] private GameObject swapButton;

        [SerializeField] private GameObject swapCostBlock;

        [SerializeField] private Text swapCostText;

        [SerializeField] private GameObject[] inActiveStars;

        [SerializeField] private GameObject[] activeStars;

        [SerializeField] private Button claimRewardButton;

        [SerializeField] private GameObject progressObject;

        [SerializeField] private AdsButton adsButton;

        [SerializeField] private Animator selfAnimator;

        /// <summary>
        /// Set by Awake so its setup runs once, even though SetQuest also calls Awake directly.
        /// </summary>
        private bool inited;

        /// <summary>
        /// When true, ClaimReward plays the Hide animation before sending the claim; it is set only
        /// through SetHideOnClaimState.
        /// </summary>
        private bool hideOnClaim;

        private Core.Quests.InGameQuest elementQuest;

        /// <summary>
        /// Callback from the latest SetQuest call; it receives true when the ad button is clicked
        /// and false when the ad result arrives.
        /// </summary>
        private System.Action<bool> onAdsRequest;

        public Core.Quests.InGameQuest ElementQuest
        {
            get { return elementQuest; }
        }


        /// <summary>
        /// True from an ad click until that ad's result callback, whether the ad succeeded or not.
        /// </summary>
        public bool BustedByAds { get; private set; }

        /// <summary>
        /// Changes which quest the claim and swap buttons act on, without refreshing any displayed
        /// text or progress.
        /// </summary>
        public void SetQuestImplicitly(Core.Quests.InGameQuest actualQuest)
        {
            elementQuest = actualQuest;
        }


        /// <summary>
        /// A null or true argument lets the ads button work out its own state; only an explicit
        /// false forces it non-interactable.
        /// </summary>
        public void UpdateAdsButton(bool? forceInteractivity = null)
        {
            if (forceInteractivity == null || forceInteractivity.Value)
            {
                adsButton.UpdateButtonState();
            }
            else
            {
                adsButton.SetInteractable(false);
            }
        }

        public void SetQuest(Core.Quests.InGameQuest quest, bool showAdsButton,
            System.Action<bool> onAdsRequestStateChanged = null, System.Action claimBehaviour = null)
        {
            try
            {
                onAdsRequest = onAdsRequestStateChanged;

                // Calling Awake here makes sure the ads button is initialized before it is
                // configured, even if Unity has not yet woken this component; the inited flag
                // stops a second initialization.
                Awake();


                adsButton.ConfigureQuestAddProgressAds(quest.id);

                elementQuest = quest;

                swapCostBlock.SetActive(false);
                swapButton.SetActive(false);

                if (swapCostBlock.activeSelf)
                {
                    var questsStats = SolleTia.BackEnd.PlayFabQuestsCtrl.Instance.InGameQuestsInfo;


                    var nextCount = questsStats.changeCount + 1;
                    swapCostText.text =
                        questsStats.replaceCost[
                            questsStats.replaceCost.Length > nextCount
                                ? nextCount
                                : questsStats.replaceCost.Length - 1].ToString();
                }

                var finished = quest.IsFinished();

                SetElements(finished);

                var actualProgress = Quests.QuestsHelper.CalculateQuestCurrentProgress(quest);
                var fullProgress = Quests.QuestsHelper.CalculateQuestProgressStatus(quest);

                if (finished)
                {
                    // A finished quest always shows a full bar and target/target, whatever its
                    // stored progress, and hides both swap and ads.
                    swapButton.gameObject.SetActive(false);

                    adsButton.SetActive(false);
                    progressSprite.fillAmount = 1;
                    progressLabel.text = fullProgress + "/" + fullProgress;
                }
                else
                {
                    swapButton.gameObject.SetActive(SolleTia.BackEnd.PlayFabQuestsCtrl.Instance.IsFreeChangeQuest);

                    adsButton.SetActive(showAdsButton);

                    // Progress beyond the target is capped, so 12 of 10 shows as 10/10 with a full
                    // bar.
                    if (actualProgress > fullProgress)
                    {
                        actualProgress = fullProgress;
                    }

                    progressSprite.fillAmount = (float) (actualProgress) / (float) (fullProgress);
                    progressLabel.text = actualProgress + "/" + fullProgress;
                }


                titleLabel.text = Localization.Get(quest.translationTitle);
                // Each # in the localized description becomes the target count, so "Win # matches"
                // with a target of 5 reads "Win 5 matches".
                descriptionLabel.text = Localization.Get(quest.translationDesc).Replace("#", fullProgress.ToString());

                contentPos.GetComponent<Image>().sprite = UIInfoContainer.GetSpriteByName(quest.id);

                revardLabel.text = CalculateReward(quest).ToString();

                // Listeners are cleared before new ones are added, so reusing this row for another
                // quest does not stack click handlers.
                claimRewardButton.onClick.RemoveAllListeners();

                swapButton.GetComponent<Button>().onClick.RemoveAllListeners();
                swapButton.GetComponent<Button>().onClick.AddListener(ReplaceQuest);

                // A custom behaviour takes the place of the claim.
                if (claimBehaviour != null)
                {
                    claimRewardButton.onClick.AddListener(claimBehaviour.Invoke);
                }
                else
                {
                    claimRewardButton.onClick.AddListener(ClaimReward);
                }


                // Stars with an index up to the quest level are lit: level 1 lights stars 0 and 1
                // and dims the rest. activeStars is indexed alongside inActiveStars, so it needs
                // at least as many entries.
                for (int i = 0; i < (elementQuest.level + 1); i++)
                {
                    if (inActiveStars.Length > i)
                    {
                        inActiveStars[i].gameObject.SetActive(false);
                        activeStars[i].gameObject.SetActive(true);
                    }
                }

                for (int i = (elementQuest.level + 1); i < inActiveStars.Length; i++)
                {
                    if (inActiveStars.Length > i)
                    {
                        inActiveStars[i].gameObject.SetActive(true);
                        activeStars[i].gameObject.SetActive(false);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception is logged and the rest of the setup is skipped, which leaves the
                // row partly updated.
                Debug.LogError("SetChallenge: " + e);
            }
        }

        public void SetHideOnClaimState(bool value)
        {
            hideOnClaim = value;
        }

        private void SetElements(bool isQuestCompleted)
        {
            claimRewardButton.gameObject.SetActive(isQuestCompleted);
        }

        private int CalculateReward(Core.Quests.InGameQuest quest)
        {
            // Shows the value of the first reward entry for the quest's current level.
            return quest.levels[quest.level].reward[0].value;
        }

        public void AnimateProgress(int start, int end, int fullProgress, float duration, float startDelay)
        {
            swapButton.gameObject.SetActive(false);
            claimRewardButton.gameObject.SetActive(false);
            
            progressObject.SetActive(true);

            // Stopping earlier coroutines cancels a running progress animation, so two animations
            // never write the bar at once.
            StopAllCoroutines();
        
            // The duration is capped at 3 and then divided by 3: 6 becomes 1 second and 1.5
            // becomes 0.5 seconds.
            duration = Mathf.Clamp(duration, 0, 3) / 3;

            StartCoroutine(AnimProgressCorutine(start, end, fullProgress, duration, startDelay));
        }

        /// <summary>
        /// Shows the start value, waits startDelay in real time, interpolates linearly to end, then
        /// snaps to the exact end value. Unscaled time keeps it running while the time scale is
        /// zero. A duration of 0 skips the loop and jumps straight to end.
        /// </summary>
        private System.Collections.IEnumerator AnimProgressCorutine(int start, int end, int fullProgress, float duration,
            float startDelay)
        {
            if (fullProgress != 0)
            {
                progressSprite.fillAmount = start / (float) (fullProgress);
                progressLabel.text = start + "/" + fullProgress;
                progressSprite.fillAmount = start / (float) (fullProgress);
            }

            yield return new WaitForSecondsRealtime(startDelay);

            var startTime = Time.unscaledTime;

            while ((Time.unscaledTime - startTime) < duration)
            {
                float elapsed = Mathf.Clamp01((Time.unscaledTime - startTime) / duration);

                var currentProgress = start + (end - start) * elapsed;

                progressSprite.fillAmount = currentProgress / fullProgress;
                // The label truncates the interpolated value, so 3.7 shows as 3.
                progressLabel.text = ((int) currentProgress) + "/" + fullProgress;

                yield return null;
            }

            progressSprite.fillAmount = (end / (float) (fullProgress));
            progressLabel.text = end + "/" + fullProgress;

            // The claim button comes back only when the quest is finished; otherwise it stays
            // hidden after the animation.
            if (elementQuest.IsFinished())
            {
                claimRewardButton.gameObject.SetActive(true);
                adsButton.SetActive(false);
            }
        }

        public void ClaimReward()
        {
            if (hideOnClaim)
            {
                selfAnimator?.Play("Hide", -1, 0);
            }

            SolleTia.BackEnd.PlayFabQuestsCtrl.Instance.SendClaimReward(elementQuest.id);
        }

        public void ReplaceQuest()
        {
            SolleTia.BackEnd.PlayFabQuestsCtrl.Instance.ReplaceQuest(elementQuest.id);
        }


        private void Awake()
        {
            if (inited)
                return;

            adsButton.InitializeAdsButton(SolleTia.BackEnd.AdsCtrl.AdsType.QuestAddProgressAds,
                                          ShowAdsCallback,
                                          OnClickShowAds);

            inited = true;
        }

        private void ShowAdsCallback(bool result)
        {
            // Resets whatever the ad result passed in.
            BustedByAds = false;
            onAdsRequest?.Invoke(false);
        }

        private void OnClickShowAds()
        {
            BustedByAds = true;
            onAdsRequest?.Invoke(true);
        }
    }
}
