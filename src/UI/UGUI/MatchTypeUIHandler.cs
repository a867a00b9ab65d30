/*
 * One tile in a match-type picker. Initialize stores a nullable match type and a click callback,
 * and RefreshModeInfo then shows the image configured for that type. Locked tiles are dimmed and
 * grayscaled and show the required level. A click on an unlocked tile can play a select animation,
 * and the callback receives the match type once a delay equal to that clip's length has passed. A
 * null match type stands for the random-choice tile, which is never locked.
 */
using System;
using System.Linq;
using Core;
using Core.Matchmaking;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    [Serializable]
    public struct MapImageData
    {
        [SerializeField] private MatchType matchType;
        [SerializeField] public Image Image;
        [SerializeField] private bool useForRandomChoice;

        /// <summary>
        /// Entries flagged for random choice report null, so Initialize(null, ...) matches and
        /// enables only those images.
        /// </summary>
        public MatchType? MatchType => useForRandomChoice ? null : (MatchType?) matchType;
    }

    public class MatchTypeUIHandler : MonoBehaviour
    {
        private const float unactiveMapAlpha = 0.6f;
        private const string SelectAnimationName = "MatchTypeUIHandlerSelect";

        [SerializeField] private Text requiredLevelText;
        [SerializeField] private Text modeNameText;
        [SerializeField] private MapImageData[] mapImages;
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private bool playAnimation = true;
        [SerializeField] private Animator animator;

        private Action<MatchType?> onClickMap;
        private bool initialized;
        private bool animationInProgress;

        public MatchType? MatchType { get; private set; }
        public int UnlockLevel { get; private set; }
        public bool IsUnlocked => !IsMapLocked();

        public void OnClick()
        {
            if (IsMapLocked())
            {
                return;
            }

            // The delay is the length of the clip named SelectAnimationName. It is 0 when
            // playAnimation is off or no clip has that name, and then the callback is scheduled
            // with no offset.
            float dummyAnimationTime = playAnimation ? GetAnimationTime() : 0;
            
            if(playAnimation)
                animator.Play(SelectAnimationName);
            SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(OnAnimationFinished, dummyAnimationTime);
        }

        private void OnAnimationFinished()
        {
            onClickMap?.Invoke(MatchType);
        }

        public void Initialize(MatchType? matchType, Action<MatchType?> onClick)
        {
            // Awake is called directly so the materials are cloned even if Initialize runs before
            // Unity has awakened the object, for example while it is inactive. The initialized
            // flag stops a second cloning.
            Awake();
            onClickMap = onClick;
            MatchType = matchType;
            RefreshModeInfo();
        }

        public void Refresh()
        {
            RefreshModeInfo();
        }

        private void Awake()
        {
            if (initialized)
            {
                return;
            }

            PrepareGrayScaleMaterials();

            initialized = true;
        }

        private void RefreshModeInfo()
        {
            EnableImageWithMatchType(MatchType);
            // IsMapLocked also sets modeNameText and UnlockLevel as side effects, so it must run
            // before the required-level text below is built.
            var mapIsLocked = IsMapLocked();
            canvasGroup.alpha = mapIsLocked ? unactiveMapAlpha : 1;
            // FirstOrDefault on this struct array returns a default entry with a null Image when
            // nothing matches. In that case the null-conditional calls are skipped.
            mapImages.FirstOrDefault(mImage => mImage.MatchType == MatchType).Image?.material?.SetFloat("_IsGrayscale", mapIsLocked ? 1.0f : 0.0f);
            requiredLevelText.EnableSafe(mapIsLocked);
            if (requiredLevelText.enabled)
            {
                // The level is shown one higher than stored, so a requiredLevel of 4 displays as
                // 5.
                requiredLevelText.text = $"{Localization.Get("inventory_requires_level")} {UnlockLevel + 1}";
            }
        }

        private void EnableImageWithMatchType(MatchType? matchType)
        {
            foreach (var mImage in mapImages)
            {
                mImage.Image.EnableSafe(mImage.MatchType == matchType);
            }
        }

        private void PrepareGrayScaleMaterials()
        {
            foreach (var mImage in mapImages)
            {
                // Each image gets its own material copy, so setting _IsGrayscale greys only this
                // tile and not every image that shares the asset.
                Material mat = Instantiate(mImage.Image.material);
                mImage.Image.material = mat;
            }
        }

        /// <summary>
        /// Returns unlocked for the random tile and for types with no gameplay item info.
        /// DeathMatch still gets a localized title in that case. Otherwise the tile is locked while
        /// requiredLevel is above currentLevel: requiredLevel 5 with level 4 is locked, and with
        /// level 5 it is open.
        /// </summary>
        private bool IsMapLocked()
        {
            if (MatchType == null)
            {
                return false;
            }

            var gameplayItemInfo =
                UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(MatchType.Value.MatchTypeToString());
            if (gameplayItemInfo == null)
            {
                if (MatchType == Core.Matchmaking.MatchType.DeathMatch)
                {
                    modeNameText.text = Localization.Get("game_modes_deathmatch");
                }

                return false;
            }

            modeNameText.text = gameplayItemInfo.GetItemTitle();
            UnlockLevel = gameplayItemInfo.requiredLevel;
            return gameplayItemInfo.requiredLevel > PlayFabUserInfoCtrl.currentLevel;
        }
        
        private float GetAnimationTime()
        {
            foreach (var ac in animator.runtimeAnimatorController.animationClips)
            {
                if (ac.name == SelectAnimationName)
                    return ac.length;
            }

            return 0f;
        }
    }
}
