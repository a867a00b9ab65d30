/*
 * Shows a random tip, taken from the TipsCtrl on tipsCtrlPrefab, with a localized label and an
 * optional image placed under tipsImagePos that replaces the previous one. The default image is
 * shown only when the tip has no image of its own and the current server's match type is
 * WaterDefence. With autoChange off, the component disables itself after the first tip so Update
 * never runs. Otherwise a new tip is picked every changeDelay seconds of unscaled time.
 */
using Core;
using Core.Matchmaking;
using Core.Network;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class TipsShower : MonoBehaviour
    {
        public Text tipsLabel;
        public GameObject tipsImagePos;
        public GameObject defaultTipImage;
        public GameObject tipsCtrlPrefab;

        public float changeDelay = 12f;
        public bool autoChange = false;

        private GameObject _tipImage;

        private float _nextChangeTime;
        
        [UsedImplicitly]
        void Start()
        {
            ShowNewTip();

            if (!autoChange)
            {
                // Disabling the behaviour here stops Update, so without autoChange the first tip
                // stays on screen.
                enabled = false;
            }

            // Unscaled time keeps tips rotating while the game's time scale is 0.
            _nextChangeTime = Time.unscaledTime + changeDelay;
        }

        [UsedImplicitly]
        void OnEnable()
        {
            if (defaultTipImage)
            {
                defaultTipImage.SetActive(SharedSingletons.NetworkController.ServerController
                    .CurrentServer.GetMatchType() == MatchType.WaterDefence);
            }
        }

        [UsedImplicitly]
        void Update()
        {
            if (Time.unscaledTime > _nextChangeTime)
            {
                _nextChangeTime = Time.unscaledTime + changeDelay;
                ShowNewTip();
            }
        }

        public void ShowNewTip()
        {
            // Without a prefab the current tip and image stay as they are.
            if (tipsCtrlPrefab == null)
            {
                return;
            }

            ShowTip(tipsCtrlPrefab.GetComponent<TipsCtrl>().GetRandomTip());
        }
        
        private void ShowTip(TipsCtrl.Tip? tip)
        {
            if (_tipImage != null)
            {
                // The previous tip image is removed before a new one may be created, so at most
                // one tip image lies under tipsImagePos.
                Destroy(_tipImage);
            }

            if (tip == null)
            {
                // A missing tip clears the label and hides the default image.
                tipsLabel.text = "";
                if (defaultTipImage)
                {
                    defaultTipImage.SetActive(false);
                }

                return;
            }

            tipsLabel.text = Localization.Get(tip.Value.text);

            if (tip.Value.imagePrefab != null)
            {
                _tipImage = UIHelper.AddChild(tipsImagePos, tip.Value.imagePrefab);
                if (defaultTipImage)
                {
                    defaultTipImage.SetActive(false);
                }
            }
            else if (defaultTipImage)
            {
                defaultTipImage.SetActive(SharedSingletons.NetworkController.ServerController
                    .CurrentServer.GetMatchType() == MatchType.WaterDefence);
            }
        }
    }
}
