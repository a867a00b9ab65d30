/*
 * Drives a swipeable tutorial made of animated parts. The DragSnapper's snap events call
 * OnScrollTo, which restarts the animation of the part that came into view. Parts report the end
 * of their animation through OnPlayed, which records them and shows the right arrow. The start
 * buttons finish the tutorial step, fill in the expected match data for a custom game against AI,
 * and begin matchmaking.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Matchmaking;
using Core.Network.UnityNetworkMessages;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class TutorialSchematicCtrl : MonoBehaviour
    {
        public List<Animator> parts = new List<Animator>();
        public GameObject[] indexSprites;
        public GameObject arrowRight;
        public Text startButtonLabel;
        public GameObject fadeObject;

        [SerializeField]
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Parts whose animation finished while they were current; snapping back to one of these
        /// shows the right arrow straight away.
        /// </summary>
        private List<Animator> playedParts = new List<Animator>();
        private GameObject currentIndexSprite;
        /// <summary>
        /// Stays -1 until a part has been restarted, which stops OnPlayed from accepting any part
        /// before then.
        /// </summary>
        private int currentIndex = -1;

        public DragSnapper dragSnapper;
        public GameObject finishButton;

        private void Awake()
        {
            if (startButtonLabel != null)
            {
                // The button text depends on whether the capture-point schematic tutorial was
                // already passed.
                startButtonLabel.text = TutorialManager.IsTutorialPartAlreadyPassed(TutorialType.TutorialCapturePointSchematic)
                    ? Localization.Get("tutorial_schematic_rules_finish_button")
                    : Localization.Get("tutorial_schematic_rules_combat_button");
            }
            
            if (dragSnapper)
            {
                dragSnapper.OnSnapEnded += OnScrollTo;
            }
        }

        void Start()
        {
            if (dragSnapper)
            {
                dragSnapper.ScrollToItem(0, true);
            }

            if (canvasGroup != null)
            {
                // Runs on the shared coroutine controller rather than on this component; the
                // canvas becomes fully opaque one frame later.
                SharedSingletons.CoroutinesController.StartSimpleCoroutine(DrawCanvasAfterYieldCoroutine());
            }
        }

        private IEnumerator DrawCanvasAfterYieldCoroutine()
        {
            yield return null;
            canvasGroup.alpha = 1;
        }

        public void OnArrow()
        {
        }

        public void OnExit()
        {
            TutorialManager.FinishTutorialPart();
            Client.ClientController.ExitToMenu();
        } 

        public void OnScrollTo(int index)
        {
            // The snapped index is clamped to the part list: with 3 parts, 5 becomes 2.
            index = Mathf.Clamp(index, 0, parts.Count - 1);

            if (arrowRight != null)
                arrowRight.SetActive(playedParts.IndexOf(parts[index]) >= 0);

            // Snapping back to the current part returns before the restart trigger, so its
            // animation keeps running.
            if (index == currentIndex)
                return;

            if (parts != null && parts.Count > index && parts[index] != null)
            {
                parts[index].SetTrigger("restart");
                currentIndex = index;
            }


        }

        public void OnPlayed(GameObject obj)
        {
            var animator = obj.GetComponent<Animator>();

            if (animator == null)
                return;

            // Only the current part counts, so a part that finishes while scrolled away does not
            // unlock the arrow; each part is recorded once.
            if (playedParts.IndexOf(animator) < 0 && parts.IndexOf(animator) == currentIndex && currentIndex >= 0)
            {
                playedParts.Add(animator);
                arrowRight.SetActive(true);
            }
        }

        public void OnStartCPClick()
        {
            if (fadeObject != null)
                fadeObject.SetActive(true);
            
            TutorialManager.FinishTutorialPart(TutorialType.TutorialCapturePointSchematic);

            SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData = new ClientExpectedMatchData()
            {
                IsCustomGame = true,
                WithAi = true,
                RequestedMatchType = MatchType.Captured
            };

            MatchingUIController.MatchingInfoPanel.SetMatchTypeImageForced(MatchType.Captured);

            // Equipment is saved first and matchmaking starts from its callback, whereas
            // OnStartWDClick starts matchmaking at once.
            AutoEquipmentSetter.SaveEquipmentFullPart(
                () => { Client.ClientController.StartMatchmaking(false);}, fadeObject);
        }

        public void OnStartWDClick()
        {
            TutorialManager.FinishTutorialPart(TutorialType.TutorialGameModeWaterDefenseSchematic);

            SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData = new ClientExpectedMatchData()
            {
                IsCustomGame = true,
                WithAi = true,
                RequestedMatchType = MatchType.WaterDefence
            };

            MatchingUIController.MatchingInfoPanel.SetMatchTypeImageForced(MatchType.WaterDefence);


            Client.ClientController.StartMatchmaking(false);
        }

        public void OnRepeatButtonClick()
        {
            // Takes the first Animator found on this object or its children and replays that state
            // from the start.
            var animator = GetComponentInChildren<Animator>();

            if (animator != null)
                animator.Play("Tutorial_4_dm", -1, 0);
        }

        public void ShowFinishButton()
        {
            finishButton.SetActive(true);
        }
    }
}
