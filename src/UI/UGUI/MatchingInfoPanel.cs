/*
 * Shows matchmaking progress. Each enable restarts a 90-second timer, and Update uses it to fill
 * the progress sprite groups one after another. Each enable also places an image prefab chosen by
 * match type under imageHolder and tints the back fade to match. The match type comes from a
 * forced value, the map selector or the last game's saved type. OnDisable drops both the image and
 * the forced type, and status text is passed on to MatchingPanelInfoSetter.
 */
using Core;
using Core.Helpers;
using Core.Matchmake;
using Core.Matchmaking;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class MatchingInfoPanel : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        public List<ProgresSprites> progresSprites = new List<ProgresSprites>();

        [SerializeField]
        private Button disconnectButton;

        [SerializeField]
        private Image backFadeImage;

        [SerializeField]
        private MatchingPanelInfoSetter matchingPanelInfoSetter;

        [SerializeField]
        private GameObject imageHolder;

        [SerializeField]
        private MatchTypeImageInfo[] matchTypeImages;

        #endregion

        #region Methods

        public void EnableDisconnectButton(bool value)
        {
            disconnectButton.interactable = value;
        }

        /// <summary>
        /// The forced type stays in effect until OnDisable clears it.
        /// </summary>
        public void SetMatchTypeImageForced(MatchType matchType)
        {
            forcedMatchType = matchType;

            TrySetMatchTypeImage();
        }

        private void TrySetMatchTypeImage()
        {
            // Priority is the forced type, then the map selector. A matchmaker in the ToLastGame
            // state overrides both with the saved type. If nothing is set, a random enum value is
            // taken, and since Random.Range with int bounds excludes its maximum, the index always
            // stays in range.
            MatchType? matchType = forcedMatchType ?? MapSelectorPanel.SelectedMatchType;

            if (SharedSingletons.NetworkController.MatchmakingController.CurrentState == MatchmakingController.MatchmakerState.ToLastGame)
            {
                matchType = SharedSingletons.NetworkController.ServerController.LastGameController.SavedMatchType;
            }

            if (!matchType.HasValue)
            {
                var matchTypes = (MatchType[])MatchType.GetValues(typeof(MatchType));

                matchType = matchTypes[Random.Range(0, matchTypes.Length)];
            }

            var matchTypeImageInfo = matchTypeImages.FirstOrDefault(image => image.MatchType == matchType);

            if (matchTypeImageInfo != null)
            {
                // The prefab is loaded by name from Resources. The back colour below is applied
                // even when that load returns null.
                var imagePrefab = Resources.Load<GameObject>(matchTypeImageInfo.PrefabName);

                if (imagePrefab != null)
                {
                    // The new child is added first and the previous image is destroyed afterwards,
                    // so repeated calls leave only the latest image.
                    var createdImagePrefab = UIHelper.AddChild(imageHolder, imagePrefab);

                    if (createdImage != null)
                    {
                        ClearCreatedImage();
                    }

                    createdImage = createdImagePrefab;
                }

                backFadeImage.color = matchTypeImageInfo.BackColor;
            }
            else
            {
                UnityEngine.Debug.LogError("Слетели настройки лоадинг скринов для режимов!");
            }
        }

        public void SetMatchingInfo(string text, bool animateDots)
        {
            matchingPanelInfoSetter.SetInfo(text, animateDots);
        }

        /// <summary>
        /// Only enables the button. Passing false leaves it as it is.
        /// </summary>
        public void EnableLeaveGameObject(bool enable)
        {
            if (enable)
            {
                disconnectButton.interactable = true;
            }
        }

        [UsedImplicitly]
        void OnEnable()
        {
            // Update is called once here so the bars start at zero before the first frame.
            _startTime = Time.unscaledTime;
            Update();

            TrySetMatchTypeImage();
        }

        void OnDisable()
        {
            ClearCreatedImage();
            forcedMatchType = null;
        }

        void ClearCreatedImage()
        {
            Destroy(createdImage);
            createdImage = null;
        }

        void Update()
        {
            // Unscaled time keeps the fill independent of Time.timeScale. Example with three
            // groups after 45 of 90 seconds: progress is 0.5 and each group spans 1/3. Group 0
            // gets 1.5, clamped to 1; group 1 gets 0.5; group 2 is negative, clamped to 0.
            float progress = Mathf.Clamp01((Time.unscaledTime - _startTime) / 90);
            for (int i = 0; i < progresSprites.Count; i++)
            {
                float itemScale = 1f / progresSprites.Count;
                float progresInSegment = Mathf.Clamp01(((progress - (i * itemScale)) / itemScale));
                progresSprites[i].SetProgress(progresInSegment);
            }
        }

        #endregion

        #region InternalFields

        private GameObject createdImage;
        private float _startTime;
        private MatchType? forcedMatchType;

        #endregion
    }

    [System.Serializable]
    public class ProgresSprites
    {
        /// <summary>
        /// Every image in a group receives the same fillAmount.
        /// </summary>
        public List<Image> sprites = new List<Image>();

        public void SetProgress(float value)
        {
            foreach (Image button in sprites)
            {
                button.fillAmount = value;
            }
        }
    }

    [System.Serializable]
    public class MatchTypeImageInfo
    {
        public MatchType MatchType;
        public string PrefabName;
        /// <summary>
        /// Stays black unless set in the inspector.
        /// </summary>
        public Color BackColor = Color.black;
    }
}
