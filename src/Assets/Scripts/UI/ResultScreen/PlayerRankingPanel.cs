/*
 * Animates the player's rank change on the result screen as a horizontally scrolled strip of rank
 * icons, with rank values built here as tier × 1000 plus stars. OnUpdateRank stores the old rank,
 * new rank and win streak in static fields and raises a flag. Update sees the flag while the panel
 * is uninitialised, builds the strip, scrolls to the old tier, then alternates AnimateToRank
 * callbacks with a scroll coroutine to move one tier per step until the tiers match. Separately,
 * the first enable starts a realtime delay that marks the presentation finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Common;
using Core;
using SolleTia.BackEnd;
using Calculation;

namespace Assets.Scripts.UI.ResultScreen
{
   public class PlayerRankingPanel : MonoBehaviour
   {
      /// <summary>
      /// The win-streak object appears only for a streak of at least 3 while the old rank value is
      /// below 20000.
      /// </summary>
      private const int WIN_STREAK_MIN_SHOWN_VALUE = 3;
      private const int MAX_WINSTREAK_RANK = 20000;

      [SerializeField]
      protected float transitionDelay = 4.0f;

      [SerializeField]
      protected UIRankHandler rankPrefab;
      [SerializeField]
      protected GameObject rankPos;
      [SerializeField]
      protected GameObject rankRatingGrid;
      [SerializeField]
      protected GameObject rankRatingEntryHolder;
      [SerializeField]
      protected GameObject rankRatingEntryPrefab;
      [SerializeField]
      protected GameObject waitingRatingSprite;
      [SerializeField]
      protected PlayerRankingUIHandler playerRankingUiHandler;

      /// <summary>
      /// Static, so a value set through OnUpdateRank on any instance stays visible until some
      /// panel's Update consumes it.
      /// </summary>
      private static bool _needShowRank;
      private static int _oldRank;
      private static int _newRank;
      private static int _winstreakValue;

      private List<UIRankHandler> rankHandlers = new List<UIRankHandler>();
      private bool initialized = false;

      public bool PresentationFinished => presentationFinished;
      protected bool presentationFinished = false;

      protected Coroutine finishPresentationCoroutine = null;

      [SerializeField]
      private ScrollRect scrollRect;
      /// <summary>
      /// Horizontal scroll position from 0 to 1, computed as tier / 25.
      /// </summary>
      private float currentNormalizePosition;
      /// <summary>
      /// Indices into rankHandlers: the icon currently animating and the icon the next step moves
      /// to.
      /// </summary>
      private int currentRankHandlerId;
      private int nextRankHandlerId;
      private WaitForSecondsRealtime realtimeWaiter;



      private void Awake()
      {
         initialized = false;
      }

      private void OnEnable()
      {
         if (!initialized)
         {
            // First enable only: presentationFinished becomes true after transitionDelay seconds
            // unless OnDismissTabPanel runs earlier.
            finishPresentationCoroutine = StartCoroutine(FinishPresentationWithDelayCoroutine());
         }
         else
         {
            winStreakObject.SetActive(false);

            // The strip was already built, so the existing icons are reset to show the new rank
            // instead of replaying the animation.
            if (rankHandlers.Count >= 25)
            {
               OverrideRanks();
            }
         }
      }

      private void Update()
      {
         // Polled every frame; ShowRanks clears _needShowRank and ShowRanking sets initialized, so
         // this runs at most once per show.
         if (!initialized && _needShowRank)
         {
            ShowRanks();
         }
      }

      private void ShowRanks()
      {
         // Cached delay object; it is not read anywhere else in this class.
         realtimeWaiter = new WaitForSecondsRealtime(0.1f);
         SetWinStreakObject();
         CompileAllRanks(_oldRank);
         StartCoroutine(RankToMiddleCoroutine(UIRankTools.RankFromFullRankValue(_oldRank)));
         _needShowRank = false;

         ShowRanking(1);
      }
      private IEnumerator RankToMiddleCoroutine(float currentRank)
      {
         // Forces layout so the newly added icons size the scroll content before its position is
         // set.
         Canvas.ForceUpdateCanvases();

         // Example: tier 5 gives 5 / 25 = 0.2.
         currentNormalizePosition = currentRank / 25;
         scrollRect.horizontalNormalizedPosition = currentNormalizePosition;

         yield break;
      }
      private void CompileAllRanks(int rankValue)
      {
         int oldRankHandlerDecimal = UIRankTools.RankFromFullRankValue(rankValue);

         // Tiers below the old one are shown completed with full stars, the old tier uses the
         // actual rank value, and the tiers above have zero stars and are greyed. This builds 26
         // icons when the old tier is between 0 and 25.
         for (int i = 0; i < oldRankHandlerDecimal; i++)
         {
            CompileRank(i * 1000 + PlayerRankCalculator.GetStarsForRank(i), true, false);
         }

         CompileRank(rankValue, true, true);
         currentRankHandlerId = rankHandlers.Count - 1;
         nextRankHandlerId = currentRankHandlerId;

         for (int j = oldRankHandlerDecimal + 1; j <= 25; j++)
         {
            CompileRank(j * 1000, false, false);
         }
      }

      private void CompileRank(int rankValue, bool isCompleted, bool isBigPicture)
      {
         UIRankHandler handler = rankPos.AddChild(rankPrefab);
         handler.SetRank(rankValue, true, isBigPicture);

         // Uses the selected character of the local in-game user, falling back to
         // PlayFabEquipmentCtrl.SelectedCharacter; the character is not set when both are empty.
         string userId = SharedSingletons.Game.InGameUsers.LocalUser?.InGameUserModel?.SelectedCharacter?.PlayFabId
                              ?? PlayFabEquipmentCtrl.SelectedCharacter;

         if (!string.IsNullOrEmpty(userId))
         {
            handler.SetCharacterType(userId);
         }
         // Grayscale 0 means completed and coloured, 1 means greyed.
         handler.SetGrayscaleState(isCompleted ? 0 : 1);
         rankHandlers.Add(handler);
      }

      private void OverrideRanks()
      {
         int i = 0;
         // Same layout as CompileAllRanks but for _newRank, and the list index equals the tier, so
         // at least 26 existing handlers are needed.
         for (; i < UIRankTools.RankFromFullRankValue(_newRank); ++i)
         {
            OverrideRank(i * 1000 + PlayerRankCalculator.GetStarsForRank(i), false, i);
         }

         OverrideRank(_newRank, true, i);
         currentRankHandlerId = rankHandlers.Count - 1;
         nextRankHandlerId = currentRankHandlerId;

         for (int j = i + 1; j <= 25; j++)
         {
            OverrideRank(j * 1000, false, j, false);
         }
      }

      private void OverrideRank(int rankValue, bool isBigPicture, int index, bool isCompleted = true)
      {
         rankHandlers[index].SetRank(rankValue, true, isBigPicture);
         rankHandlers[index].SetGrayscaleState(isCompleted ? 0 : 1);
      }

      private void ShowRanking(float animationDelay = 1f)
      {
         currentRankHandlerId = nextRankHandlerId;

         initialized = true;

         // Each call moves at most one tier. When the tiers match, stars animate in place with no
         // callback, which ends the chain.
         if (UIRankTools.RankFromFullRankValue(_oldRank) == UIRankTools.RankFromFullRankValue(_newRank))
         {
            rankHandlers[currentRankHandlerId].AnimateToRank(_newRank, animationDelay, null);
            return;
         }

         nextRankHandlerId = currentRankHandlerId;
         int localRankValue;
         if (_newRank > _oldRank)
         {
            nextRankHandlerId++;
            // Example with old 3400 and new 5200: animate to ValidateRank(3405), set _oldRank to
            // 4000 and scroll to 4/25. The next step sets it to 5000, and the last animates
            // directly to 5200.
            localRankValue = UIRankTools.ValidateRank(_oldRank + 5);
            _oldRank = (UIRankTools.RankFromFullRankValue(_oldRank) + 1) * 1000;
         }
         else
         {
            nextRankHandlerId--;
            // Going down, the current icon animates to zero stars of its tier, and _oldRank moves
            // to the start of the tier below.
            localRankValue = UIRankTools.RankFromFullRankValue(_oldRank) * 1000;
            _oldRank = (UIRankTools.RankFromFullRankValue(_oldRank) - 1) * 1000;
         }

         rankHandlers[currentRankHandlerId].AnimateToRank(localRankValue, animationDelay, ToNextRank);
      }

      private void ToNextRank()
      {
         StartCoroutine(ShowRankCoroutine(UIRankTools.RankFromFullRankValue(_oldRank) / 25f));
      }

      private IEnumerator ShowRankCoroutine(float positionToMove)
      {
         // The speed equals the distance, so MoveTowards covers the whole move in about one second
         // of unscaled time.
         float rankSpeed = Mathf.Abs(positionToMove - currentNormalizePosition);
         float previousTime = Time.unscaledTime;
         // Stepping past either end of the strip stops the chain with no further ShowRanking call.
         if (nextRankHandlerId < 0 || nextRankHandlerId > 25)
         {
            yield break;
         }
         rankHandlers[currentRankHandlerId].SetSize(false);
         // The icon being left stays coloured when moving up and is greyed when moving down.
         rankHandlers[currentRankHandlerId].SetGrayscaleState(currentRankHandlerId > nextRankHandlerId ? 1 : 0);

         // Exact comparison still ends, because Mathf.MoveTowards returns the target itself once
         // within one step.
         while (currentNormalizePosition != positionToMove)
         {
            currentNormalizePosition = Mathf.MoveTowards(currentNormalizePosition, positionToMove,
               rankSpeed * (Time.unscaledTime - previousTime));
            scrollRect.horizontalNormalizedPosition = currentNormalizePosition;


            previousTime = Time.unscaledTime;
            yield return null;
         }
         // Later steps start after a 0.1-second delay instead of the initial 1 second.
         ShowRanking(0.1f);
      }

      [SerializeField]
      private GameObject winStreakObject;
      private void SetWinStreakObject()
      {
         if (_winstreakValue >= WIN_STREAK_MIN_SHOWN_VALUE && MAX_WINSTREAK_RANK > _oldRank)
         {
            // Only ever activated here; OnEnable on a later show hides it again.
            winStreakObject.SetActive(true);
         }
      }

      public void OnUpdateRank(Core.GameLogic.SessionFinisher.FinishGameData finishGameData)
      {
         _needShowRank = true;
         _oldRank = finishGameData.PreviousRank;
         _newRank = finishGameData.NewRank;
         _winstreakValue = finishGameData.WinStreak;
         // OnLateUpdateRankStatistic ignores the result and entries and only hides the waiting
         // sprite.
         PlayFabUserInfoCtrl.GetLeaderboardAroundPlayer("MMRstat", 1, OnLateUpdateRankStatistic, null);
      }

      private void OnLateUpdateRankStatistic(bool result, List<PlayFab.ClientModels.PlayerLeaderboardEntry> leaderboard)
      {
         if (this.gameObject == null) return;
         if (waitingRatingSprite != null)
            waitingRatingSprite.SetActive(false);
      }

      private IEnumerator FinishPresentationWithDelayCoroutine()
      {
         // Realtime wait, so a zero Time.timeScale does not hold up the transition.
         yield return new WaitForSecondsRealtime(transitionDelay);
         OnDismissTabPanel();
      }

      public void OnDismissTabPanel()
      {
         presentationFinished = true;
         // Clears the stored coroutine, so repeated calls, including the one from the coroutine
         // itself, only set the flag.
         if (finishPresentationCoroutine != null)
         {
            StopCoroutine(finishPresentationCoroutine);
            finishPresentationCoroutine = null;
         }
      }
   }
}
