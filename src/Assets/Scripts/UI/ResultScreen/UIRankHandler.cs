/*
 * Shows a player's rank badge on the result screen and animates moves between ranks. A rank
 * travels as one full number, rank * 1000 + stars earned, which UIRankTools clamps, splits and
 * formats. SetRank draws a state at once and stores that number in currentRankFullNumber.
 * AnimateToRank then runs StarAnimCoroutine from that stored value to a new one: it glows, fills
 * or breaks stars, shrinks the badge to swap it on a rank change, then calls an optional callback.
 * SetRank, directly or through Show, must therefore run before AnimateToRank, and StopAnimation
 * cancels a running animation and restores the badge's scale.
 */
using Calculation;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using global::UI.UGUI;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.Common;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIRankHandler : MonoBehaviour
    {
        /// <summary>
        /// Highest zero-based rank; at this value the badge gets no stars and no tier progress. It
        /// equals UIRankTools.MAX_RANK, which ValidateRank clamps to, so a validated rank never
        /// exceeds it.
        /// </summary>
        public const int MAX_RANK = 25;

        /// <summary>
        /// SetCharacterType shows the icon whose GameObject name equals the character id, and the
        /// first icon's material is the template for every grayscale copy.
        /// </summary>
        public Image[] charactersIcons;

        /// <summary>
        /// SetRankBack activates the first entry whose threshold the rank reaches, so entries must
        /// run from the highest threshold to the lowest.
        /// </summary>
        public RankBackSprite[] backSprites;

        /// <summary>
        /// GetRankTierProgressSprite searches these like backSprites: the first entry whose
        /// threshold the rank reaches wins, so the highest threshold comes first.
        /// </summary>
        public RankTierProgressSprite[] rankTierProgressSprites;

        public GameObject starPrefab;

        /// <summary>
        /// GetStarsPositions takes the first layout with enough slots, so layouts must run from
        /// fewest positions to most.
        /// </summary>
        public StarPositions[] starPositions;

        /// <summary>
        /// Layouts for the tier progress elements, chosen the same way as starPositions and so also
        /// ordered by ascending size.
        /// </summary>
        public StarPositions[] rankTierProgressPositions;

        [SerializeField]
        private Animator selfAnimator;

        [SerializeField]
        private Text rankText;

        /// <summary>
        /// Indexed by the state passed to SetGrayscaleState, so it needs an entry for every state
        /// value used.
        /// </summary>
        [SerializeField]
        private Color[] colorsForRankText;

        public delegate void AfterAnimationMethod();

        /// <summary>
        /// Starting point for StarAnimCoroutine; it is -1 until SetRank first runs, and an
        /// animation updates it only when it completes.
        /// </summary>
        private int currentRankFullNumber = -1;

        /// <summary>
        /// Kept so StopAnimation can cancel the animation; it is not cleared when the coroutine
        /// ends on its own.
        /// </summary>
        private Coroutine _starAnimCoroutine;

        /// <summary>
        /// Star objects this component created and owns; RemoveStars destroys them all before new
        /// ones are added.
        /// </summary>
        private List<UIRankStarHandler> stars = new List<UIRankStarHandler>();

        private List<GameObject> rankTierProgressObjects = new List<GameObject>();

        /// <summary>
        /// Draws the badge for PlayFabUserInfoCtrl.rank at once and shows the selected character's
        /// icon.
        /// </summary>
        public void Show(bool withStars = true)
        {
            SetRank(PlayFabUserInfoCtrl.rank, withStars);
            SetCharacterType(EquipmentManager.SelectedCharacterId);
        }

        /// <summary>
        /// The rank is validated first so the coroutine compares it in the same clamped form that
        /// SetRank stores. StopAnimation runs before the new coroutine starts so an earlier
        /// animation cannot keep changing the stars.
        /// </summary>
        public void AnimateToRank(int newRankFullNumber, float startDelay = .3f, AfterAnimationMethod afterAnimationMethod = null)
        {
            SetSize(true);
            SetGrayscaleState(0);

            newRankFullNumber = UIRankTools.ValidateRank(newRankFullNumber);

            StopAnimation();
            _starAnimCoroutine = StartCoroutine(StarAnimCoroutine(newRankFullNumber, startDelay, afterAnimationMethod));
        }

        /// <summary>
        /// Example: 7002 gives rank 7 with progress 2. If rank 7 has 3 stars, three stars are
        /// placed with the first two filled, and the tier row gets (7 + 1) % 5 = 3 elements.
        /// </summary>
        public void SetRank(int rankFullNumber, bool withStars = false, bool animationState = true)

        {
            rankFullNumber = UIRankTools.ValidateRank(rankFullNumber);

            currentRankFullNumber = rankFullNumber;

            int rank = UIRankTools.RankFromFullRankValue(rankFullNumber);

            int rankProgress = UIRankTools.RankProgressFromFullRankValue(rankFullNumber);

            int starsCount = PlayerRankCalculator.GetStarsForRank(rank);

            int rankProgressBar = UIRankTools.RankTierProgressFromFullRankValue(rankFullNumber);

            SetRankBack(rank);

            // At MAX_RANK no stars are drawn, even when withStars is true.
            if (withStars && rank != MAX_RANK)
            {
                ShowStars(starsCount, Mathf.Clamp(rankProgress, 0, starsCount));
            }
            else
            {
                RemoveStars();
            }

            if (rank != MAX_RANK)
            {
                ShowRankTierProgress(rank, rankProgressBar);
            }
            else
            {
                ClearRankTierProgress();
            }

            // The first line is the tier name without a number and the second is the long
            // localized rank label. For rank 12 that is the captain label over the rank label
            // followed by 13.
            rankText.text = string.Format("{0}\n{1}", UIRankTools.RankFullStringRepresentation(UIRankTools.RankFromFullRankValue(rankFullNumber), false), UIRankTools.RankToString(rankFullNumber, false));

            // animationState picks the normal or small size; Play restarts the matching idle state
            // from its start, so the badge jumps straight to that size.
            selfAnimator.SetBool("IsNormal", animationState);
            selfAnimator.Play(animationState ? "IdleNormal" : "IdleLittle", -1, 0);
        }

        /// <summary>
        /// Each icon, each badge background and each existing tier element gets its own copy of the
        /// first icon's material with _IsGrayscale set to the state. Stars are not touched, and
        /// elements that ShowRankTierProgress creates later keep the prefab's material.
        /// </summary>
        public void SetGrayscaleState(int grayScaleState)
        {
            var grayScaleMaterial = charactersIcons[0].material;

            foreach (var image in charactersIcons)
            {
                SetGrayscaleMaterial(image, grayScaleMaterial, grayScaleState);
            }

            foreach (var backSprite in backSprites)
            {
                SetGrayscaleMaterial(backSprite.rankBack.GetComponent<Image>(), grayScaleMaterial, grayScaleState);
            }

            foreach (var progressSprite in rankTierProgressObjects)
            {
                // Each progress element must carry its Image on its first child.
                SetGrayscaleMaterial(progressSprite.transform.GetChild(0).GetComponent<Image>(), grayScaleMaterial, grayScaleState);
            }

            rankText.color = colorsForRankText[grayScaleState];
            rankText.gameObject.SetActive(true);
        }

        public void SetSize(bool isNormal)
        {
            selfAnimator.SetBool("IsNormal", isNormal);
        }

        private void SetGrayscaleMaterial(Image image, Material newMaterial, int grayScaleState)
        {
            // Each image gets a new material instance, so the flag set here does not change the
            // template or the other images.
            var material = Instantiate(newMaterial);
            image.material = material;
            image.material.SetFloat("_IsGrayscale", grayScaleState);
        }

        public void SetCharacterType(string character)
        {
            foreach (var ch in charactersIcons)
            {
                ch.gameObject.SetActiveSafe(ch.name == character);
            }
        }

        /// <summary>
        /// Example: thresholds 20, 15, 10, 5, 0 and rank 17 show only the 15 entry; if no threshold
        /// is reached, every background stays hidden.
        /// </summary>
        protected void SetRankBack(int rank)
        {
            foreach (var rankBack in backSprites)
            {
                rankBack.rankBack.SetActive(false);
            }

            foreach (var rankBack in backSprites)
            {
                if (rank >= rankBack.rank)
                {
                    rankBack.rankBack.SetActive(true);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the first layout with at least count slots, or the last layout when none is big
        /// enough. For example, layouts of 3 and 5 slots with count 4 give the 5-slot layout.
        /// </summary>
        protected Transform[] GetStarsPositions(int count)
        {
            foreach (var positions in starPositions)
            {
                if (positions.positions.Length >= count)
                {
                    return positions.positions;
                }
            }

            return starPositions[starPositions.Length - 1].positions;
        }

        protected Transform[] GetRankTierProgressPositions(int count)
        {
            foreach (var positions in rankTierProgressPositions)
            {
                if (positions.positions.Length >= count)
                {
                    return positions.positions;
                }
            }

            return rankTierProgressPositions[rankTierProgressPositions.Length - 1].positions;
        }

        protected void RemoveStars()
        {
            foreach (var star in stars)
            {
                Destroy(star.gameObject);
            }

            stars.Clear();
        }

        /// <summary>
        /// A star is created under every position of the chosen layout, not exactly count of them;
        /// the first filledCount are filled and the rest left empty. StarAnimCoroutine passes
        /// stopAnimation false because StopAnimation would stop that coroutine and reset its scale.
        /// </summary>
        protected void ShowStars(int count, int filledCount, bool stopAnimation = true)
        {
            if (stopAnimation)
                StopAnimation();

            RemoveStars();

            var starsPositions = GetStarsPositions(count);

            var filled = 0;

            foreach (var pos in starsPositions)
            {
                var star = UITools.AddChild(pos.gameObject, starPrefab).GetComponent<UIRankStarHandler>();
                stars.Add(star);

                if (filled < filledCount)
                {
                    ++filled;
                    star.InstantFill();
                }
                else
                {
                    star.InstantEmpty();
                }
            }
        }

        /// <summary>
        /// Creates one copy of the rank's progress sprite per slot of the layout chosen for
        /// rankTierProgress, which is 1 to 5 for ranks below MAX_RANK.
        /// </summary>
        protected void ShowRankTierProgress(int rank, int rankTierProgress)
        {
            ClearRankTierProgress();

            var rankTierProgressPositions = GetRankTierProgressPositions(rankTierProgress);

            var rankTierProgressSprite = GetRankTierProgressSprite(rank);

            foreach (var pos in rankTierProgressPositions)
            {
                var go = UITools.AddChild(pos.gameObject, rankTierProgressSprite);

                rankTierProgressObjects.Add(go);
            }
        }

        protected void ClearRankTierProgress()
        {
            foreach (var item in rankTierProgressObjects)
            {
                Destroy(item);
            }

            rankTierProgressObjects.Clear();
        }

        /// <summary>
        /// Returns null when the rank is below every threshold.
        /// </summary>
        protected GameObject GetRankTierProgressSprite(int rank)
        {
            foreach (var progressSprite in rankTierProgressSprites)
            {
                if (rank >= progressSprite.rank)
                {
                    return progressSprite.rankTierProgressElement;
                }
            }

            return null;
        }

        /// <summary>
        /// A full number is rank * 1000 + progress, so a larger number always means a higher rank
        /// or more stars in the same rank; that comparison picks the up or down branch.
        /// </summary>
        IEnumerator StarAnimCoroutine(int newRankFullNumber, float startDelay, AfterAnimationMethod afterAnimationMethod = null)
        {
            // Equal values end at once but still invoke the callback.
            if (currentRankFullNumber == newRankFullNumber)
            {
                FinishAnimation(afterAnimationMethod);

                yield break;
            }

            // If currentRankFullNumber is still -1, this gives rank 0 and progress -1, because C#
            // division and remainder round toward zero.
            int oldRank = UIRankTools.RankFromFullRankValue(currentRankFullNumber);
            int newRank = UIRankTools.RankFromFullRankValue(newRankFullNumber);

            int oldRankProgress = UIRankTools.RankProgressFromFullRankValue(currentRankFullNumber);
            int newRankProgress = UIRankTools.RankProgressFromFullRankValue(newRankFullNumber);

            yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(startDelay));

            if (newRankFullNumber > currentRankFullNumber) // GOES UP IN RANK
            {
                // Every filled star glows first, with 0.25 seconds between stars.
                foreach (var star in stars)
                {
                    if (star.filled)
                    {
                        star.Glow();
                        yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(.25f));
                    }
                }

                yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(.3f));

                // Within one rank, stars fill from the old progress to the new one, so 3002 to
                // 3004 fills stars 2 and 3. On a rank change, the rest of the old rank's stars
                // fill before the badge swap.
                var upTo = oldRank != newRank ? stars.Count : newRankProgress;

                for (var i = oldRankProgress; i < upTo; ++i)
                {
                    // The bounds check skips indexes outside the star list, such as -1 from the
                    // initial current value or progress beyond a layout's size.
                    if (i < stars.Count && i >= 0)
                    {
                        stars[i].Fill();

                        yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(.5f));
                    }
                }

                // Same rank: no badge swap, so the stored value is updated here; after a rank
                // change it is updated when the animation ends.
                if (oldRank == newRank)
                {
                    currentRankFullNumber = newRankFullNumber;

                    FinishAnimation(afterAnimationMethod);

                    yield break;
                }

                // On a rank change the badge shrinks through ScaleTweenerReplace, and the loop
                // waits for zero scale, so the badge and stars are swapped while nothing is
                // visible.
                var scaleTweener = GetComponent<ScaleTweenerReplace>();

                scaleTweener.Play(true);
                scaleTweener.ResetToBeginning();

                while (transform.localScale.magnitude > 0)
                    yield return null;

                SetRankBack(newRank);

                if (newRank != MAX_RANK)
                {
                    // The new rank's stars start empty and are filled after the badge has grown
                    // back.
                    ShowStars(PlayerRankCalculator.GetStarsForRank(newRank), 0, false);
                    ShowRankTierProgress(newRank, UIRankTools.RankTierProgressFromFullRankValue(newRankFullNumber));
                }
                else
                {
                    RemoveStars();
                    ClearRankTierProgress();
                }
                scaleTweener.Play(false);

                // Waits until the reverse play brings the scale magnitude back to at least 1.
                while (transform.localScale.magnitude < 1f)
                    yield return null;

                yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(.2f));

                for (var i = 1; i <= newRankProgress; ++i)
                {
                    if (stars.Count > i - 1)
                    {
                        stars[i - 1].Fill();

                        yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(.5f));
                    }
                }
            }
            else // GOES DOWN IN RANK
            {
                for (var i = 0; i < stars.Count; ++i)
                {
                    if (stars[i].filled)
                    {
                        stars[i].Glow();
                        yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(.25f));
                    }
                }

                yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(.3f));

                // Within one rank, filled stars break from the top down to the new progress, so
                // 3004 to 3002 breaks stars 3 and 2. On a rank change, every filled star breaks
                // before the swap.
                var upTo = oldRank != newRank ? 0 : newRankProgress;

                for (var i = stars.Count - 1; i >= upTo; --i)
                {
                    if (i < stars.Count && i >= 0 && stars[i].filled)
                    {
                        stars[i].Break();

                        yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(.75f));
                    }
                }

                if (oldRank == newRank)
                {
                    currentRankFullNumber = newRankFullNumber;

                    FinishAnimation(afterAnimationMethod);

                    yield break;
                }

                var scaleTweener = GetComponent<ScaleTweenerReplace>();

                scaleTweener.Play(true);
                scaleTweener.ResetToBeginning();

                while (transform.localScale.magnitude > 0)
                    yield return null;

                SetRankBack(newRank);

                if (newRank != MAX_RANK)
                {
                    // Going down, the lower rank appears with all its stars filled, and the loop
                    // below breaks them from the top down to newRankProgress. With 3 stars and
                    // progress 1, stars 2 and 1 break.
                    ShowStars(PlayerRankCalculator.GetStarsForRank(newRank), PlayerRankCalculator.GetStarsForRank(newRank), false);
                    ShowRankTierProgress(newRank, UIRankTools.RankTierProgressFromFullRankValue(newRankFullNumber));
                }
                else
                {
                    RemoveStars();
                    ClearRankTierProgress();
                }
                scaleTweener.Play(false);

                while (transform.localScale.magnitude < 1f)
                    yield return null;

                yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(.2f));

                for (var i = stars.Count - 1; i >= newRankProgress; --i)
                {
                    if (i < stars.Count && i >= 0 && stars[i].filled)
                    {
                        stars[i].Break();

                        yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(.75f));
                    }
                }
            }

            // Stored only after a rank-change animation completes; an animation cut short by
            // StopAnimation keeps the old value and never calls its callback.
            currentRankFullNumber = newRankFullNumber;

            FinishAnimation(afterAnimationMethod);
        }

        private void FinishAnimation(AfterAnimationMethod afterAnimationMethod = null)
        {
            if (afterAnimationMethod != null)
            {
                afterAnimationMethod();
            }
        }

        /// <summary>
        /// Disables the scale tweener and restores full scale, so a badge stopped mid-shrink is not
        /// left small or at zero size.
        /// </summary>
        protected void StopAnimation()
        {
            if (_starAnimCoroutine != null)
            {
                StopCoroutine(_starAnimCoroutine);
                _starAnimCoroutine = null;
            }

            GetComponent<ScaleTweenerReplace>().enabled = false;
            transform.localScale = Vector3.one;
        }

        #region helper classes
        [System.Serializable]
        public struct RankBackSprite
        {
            public int rank;
            public GameObject rankBack;
        }

        [System.Serializable]
        public struct RankTierProgressSprite
        {
            public int rank;
            public GameObject rankTierProgressElement;
        }

        [System.Serializable]
        public struct StarPositions
        {
            public Transform[] positions;
        }
        #endregion
    }
}
