/*
 * Counts down to the next free-hero rotation switch, computed each frame as the rotation's switch
 * time minus server time. Once that time has passed, it requests a new rotation and, when
 * disableOnEnd is set, deactivates its own GameObject. The loading object is shown during the
 * request and hidden when the rotation controller reports new data.
 */
using System;
using Core.Helpers;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class FreeCharactersTimer : MonoBehaviour
    {
        [SerializeField]
        private bool disableOnEnd = true;
        [SerializeField]
        private Text timerText;
        [SerializeField]
        private GameObject loadingObject;

        private void Awake()
        {
            PlayFabHeroRotationCtrl.Instance.OnHeroRotationGetted += DisableLoadingObject;
        }

        private void OnDestroy()
        {
            // The controller may already be gone during teardown, so the handler is only removed
            // when an instance exists.
            if (PlayFabHeroRotationCtrl.Instance != null)
            {
                PlayFabHeroRotationCtrl.Instance.OnHeroRotationGetted -= DisableLoadingObject;
            }
        }

        private DateTime FinishTime
        {
            get
            {
                return PlayFabHeroRotationCtrl.Instance.TimeToSwitchRotation;
            }
        }

        private void Update()
        {
            TimeSpan timeLeft = FinishTime - PlayFabCtrl.ServerTime;
            // While overdue and disableOnEnd is false, the request runs again on every frame and
            // the loading object stays visible until OnHeroRotationGetted fires.
            if (timeLeft.TotalSeconds < 0)
            {
                if (loadingObject != null)
                {
                    loadingObject.SetActive(true);
                }
                PlayFabHeroRotationCtrl.Instance.ForceRequireRotation();
                if (disableOnEnd)
                {
                    gameObject.SetActive(false);
                    if (loadingObject != null)
                    {
                        loadingObject.SetActive(false);
                    }
                }
                return;
            }
            // Text only changes while time remains, so the last shown value stays in place after
            // expiry.
            this.timerText.text = StringFormatHelper.TimeSpanForGay(timeLeft, false, 2u);
        }

        private void DisableLoadingObject()
        {
            if (loadingObject != null)
            {
                loadingObject.SetActive(false);
            }
        }
    }
}
