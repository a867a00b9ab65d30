/*
 * Shows a loading screen for each scene load reported by Client.ScenesManager, except the first
 * menu scene. On start it fades the canvas in, resets the labels, instantiates the loading content
 * configured for the scene type, and runs a coroutine that mirrors the loading progress. Once
 * progress reaches 100 but the scenes are not yet loaded, it switches to a waiting countdown. When
 * the countdown ends it shows the leave button. The completion event fades the canvas out, hiding
 * content first and background second, the reverse of the fade-in order.
 */
using System;
using System.Collections;
using Assets.Scripts.UI.Effects;
using Core;
using static Core.Client;
using Core.ScenesManagment;
using global::UI.Configs;
using global::UI.UGUI;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.LoadingScreen
{
    public class UILoadingBase : MonoBehaviour
    {
        /// <summary>
        /// Parent of the per-scene loading content; its children are destroyed and replaced on each
        /// load.
        /// </summary>
        [SerializeField] private RectTransform loadingScreenHolder;
        [SerializeField] private CanvasGroup backCanvasGroup;
        [SerializeField] private CanvasGroup contentCanvasGroup;
        [SerializeField] private Canvas canvas;
        [SerializeField] private Image loadingValue;
        [SerializeField] private Text loadingProgressValue;
        [SerializeField] private GameObject loadingGroup;
        [SerializeField] private Text waitingLabel;
        [SerializeField] private Text waitingTimer;
        [SerializeField] private GameObject leaveButton;
        /// <summary>
        /// Seconds to wait, after progress reaches 100, before the leave button appears.
        /// </summary>
        [SerializeField] private float waitUntilLeaveButtonEnabled = 30;
        
        /// <summary>
        /// Becomes true on the first loop pass at 100 percent; from the next pass on, the countdown
        /// advances.
        /// </summary>
        private bool isWaitingBegin;
        private float waitingTime;
        
        [UsedImplicitly]
        private void Start()
        {
            // These subscriptions are undone in OnDestroy.
            Client.ScenesManager.OnStartLoading += ScenesManagerOnStartLoading;
            Client.ScenesManager.OnCompleteLoading += ScenesManagerOnCompleteLoading;
        }
        
        [UsedImplicitly]
        private void OnDestroy()
        {
            // Guards the unsubscription in case the scenes manager no longer exists when this
            // object is destroyed.
            if (Client.ScenesManager != null)
            {
                Client.ScenesManager.OnStartLoading -= ScenesManagerOnStartLoading;
                Client.ScenesManager.OnCompleteLoading -= ScenesManagerOnCompleteLoading;
            }
        }

        private void ScenesManagerOnStartLoading(ScenesSet scenesSet)
        {
            // No loading screen is shown for the first menu scene.
            if (Client.ScenesManager.FirtsMenuScene) return;
            
            // With 1.8 seconds, each of the two fade stages takes 0.81 seconds.
            ConfigureUIVisibility(true,1.8f);
            SetLoadingUIState(scenesSet);
            StartCoroutine(LoadingProcess());
        }

        private void ScenesManagerOnCompleteLoading(ScenesSet scenesSet)
        {
            HidePanel();
        }

        public void HidePanel()
        {
            ConfigureUIVisibility(false,1.8f);
        }

        /// <summary>
        /// Looks up the settings for the scene type in UIConfig.LoadingScreens, instantiates that
        /// setting's LoadingScreen prefab under the holder, and passes the settings to its
        /// LoadingScreenHandler.
        /// </summary>
        private void LoadContent(SceneType sceneType)
        {
            loadingScreenHolder.DestroyAllChilds();
            LoadingScreenSettings loadingScreenSetting = SharedSingletons.ConfigsContainer.UIConfig.LoadingScreens.GetLoadingScreenSettings(sceneType);
            UnityEngine.Object.Instantiate(loadingScreenSetting.LoadingScreen, loadingScreenHolder, false)
                .GetComponent<LoadingScreenHandler>().Initialize(loadingScreenSetting);
        }
        
        /// <summary>
        /// Polls the scenes manager once per frame while loading is in progress and copies its
        /// progress into the fill image and the percent text.
        /// </summary>
        private IEnumerator LoadingProcess()
        {
            loadingValue.fillAmount = 0f;
            loadingProgressValue.text = "0";
            isWaitingBegin = false;
            waitingTime = 0f;
            
            while (Client.ScenesManager.LoadingInProgress)
            {
                // Yielding first means progress is read after a frame has passed.
                yield return null;

                loadingValue.fillAmount = Client.ScenesManager.LoadingProgress;
                // A progress of 0.734 becomes 73.
                var loadingProgress = (int) (Client.ScenesManager.LoadingProgress * 100f);
                loadingProgressValue.text = loadingProgress.ToString();

                if (loadingProgress >= 100 )
                {
                    // Leaves the loop as soon as the manager reports the scenes are loaded.
                    if (Client.ScenesManager.IsLoaded) break;

                    // While a tutorial is active, each pass at 100 percent pauses 3 seconds. That
                    // pause is not added to waitingTime, which grows only by one frame's delta per
                    // pass.
                    if (TutorialManager.TutorialIsActive)
                    {
                        yield return new WaitForSeconds(3f);
                    }

                    // isWaitingBegin and waitingTime are reset when the loading process starts, so
                    // each load begins its own wait.
                    if (!isWaitingBegin)
                    {
                        // The first pass at 100 percent only swaps the progress group for the
                        // waiting labels; counting starts on the next pass.
                        loadingGroup.SetActive(false);
                        SetWaitingLabelsState(true);
                            
                        isWaitingBegin = true;
                    }
                    else
                    {
                        waitingTime += Time.deltaTime;

                        // With a 30-second wait and 12.4 seconds elapsed, 17.6 is truncated and
                        // shown as "17". The clamp keeps the value between 0 and 30.
                        var t = (int)Mathf.Clamp(waitUntilLeaveButtonEnabled - waitingTime, 0f, waitUntilLeaveButtonEnabled);
                        waitingTimer.text = t.ToString();

                        if (t <= 0)
                        {
                            SetWaitingLabelsState(false);
                            leaveButton.SetActive(true);
                            // Disabling the component does not stop this coroutine in Unity; the
                            // loop still runs while loading is in progress.
                            enabled = false;
                        }
                    }
                }
            }
        }

        private void SetWaitingLabelsState(bool state)
        {
            waitingTimer.gameObject.SetActive(state);
            waitingLabel.gameObject.SetActive(state);
        }

        /// <summary>
        /// Returns the panel to its progress view (waiting labels and leave button hidden) before
        /// loading the new content.
        /// </summary>
        private void SetLoadingUIState(ScenesSet scenesSet)
        {
            SetWaitingLabelsState(false);
            loadingGroup.SetActive(true);
            leaveButton.SetActive(false);
            LoadContent(scenesSet.SceneType);
        }

        [UsedImplicitly]
        public void ExitInMenu()
        {
            // Hands control to ClientController.ExitToMenu.
            Client.ClientController.ExitToMenu();
        }

        /// <summary>
        /// Fades the back and content canvas groups toward the requested visibility, or switches
        /// them at once when duration is 0.
        /// </summary>
        private void ConfigureUIVisibility(bool needVisible, float duration)
        {
            // Returns without doing anything if the canvas is already in the requested state, so
            // hiding a hidden panel has no effect.
            if (canvas.enabled == needVisible)
            {
                return;
            }
            
            if (duration == 0)
            {
                canvas.enabled = needVisible;
                contentCanvasGroup.alpha = needVisible ? 1 :0 ;
                backCanvasGroup.alpha = needVisible ? 1 : 0;
            }
            else
            {
                Action callbackOnDone = null;
                if (needVisible)
                {
                    // The canvas is enabled before fading in, so the fade can be seen. When
                    // hiding, it is disabled only in the callback after the last stage.
                    canvas.enabled = true;
                }
                else
                {
                    callbackOnDone = () =>
                    {
                        canvas.enabled = false;
                    };
                }

                var startAlpha = needVisible ? 0 : 1;
                var endAlpha = needVisible ? 1 : 0;

                // Both groups start from the same alpha, so nothing flashes before the first stage
                // runs.
                contentCanvasGroup.alpha = startAlpha;
                backCanvasGroup.alpha = startAlpha;

                if (needVisible)
                {
                    // Fading in chains background then content. Each stage uses 45 percent of the
                    // duration, so both together take 1.62 of 1.8 seconds.
                    Action startEndContentAnim = () =>
                    {
                        StartCoroutine(
                            UIEffects.LerpAlpha(contentCanvasGroup,
                                startAlpha, endAlpha, duration * 0.45f, callbackOnDone)
                        );
                    };
                    
                    StartCoroutine(
                        UIEffects.LerpAlpha(backCanvasGroup,
                            startAlpha, endAlpha, duration * 0.45f, startEndContentAnim)
                    );
                }
                else
                {
                    // Fading out chains content then background; the canvas is switched off after
                    // the background fade.
                    Action startEndBackAnim = () =>
                    {
                        StartCoroutine(
                            UIEffects.LerpAlpha(backCanvasGroup,
                                startAlpha,endAlpha,duration * 0.45f,callbackOnDone)
                        );
                    };
                    
                    StartCoroutine(
                        UIEffects.LerpAlpha(contentCanvasGroup,startAlpha,endAlpha,
                            duration * 0.45f,startEndBackAnim)
                    );
                }
            }
        }
    }
}
