/*
 * Full-screen loading overlay that also covers in-game pauses. Show moves state from inActive to
 * beforeLoading, Update turns that into loading once the panel is fully opaque, and Hide returns
 * it to inActive. Separately, UpdateMainPanel fades the panel in while any in-game state is active
 * or a load is under way and fades it out otherwise. GameState changes go through OnPause to show
 * the disconnection panel.
 */
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.ResultScreen;
using UI.UGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts.UI.LoadingScreen
{
    public class UILoadingScreen : MonoBehaviour
    {
        [SerializeField] Image background;
        [SerializeField] Image[] locationSchemes;
        [SerializeField] TipsShower tipsShower;
        [SerializeField] CanvasGroup canvasGroup;
        [SerializeField] UIPlayerPreviewFramesCtrl frameCtrl;
        [SerializeField] UIDisconnectionPanel disconectionPanel;

        protected LoadingScreenState state;

        public string loadingSceneName { get; set; }

        public void Show(string targetSceneName)
        {
            if (state != LoadingScreenState.inActive)
                return;
            Debug.Log("START LOADING!");
            loadingSceneName = targetSceneName;
            // Reset deactivates the object and the lines after re-activate it, which
            // StartCoroutine below needs, since coroutines cannot start on an inactive GameObject.
            StopAllCoroutines();
            Reset();
            gameObject.SetActive(true);
            EnableLocationScheme(targetSceneName);
            state = LoadingScreenState.beforeLoading;
            UpdateInGameUsers();
            Debug.LogError("REMOVEDD");
            frameCtrl.ShowPlayersEquipment();
            frameCtrl.UpdatePlayers();
            StartCoroutine(UIEffects.LerpAlpha(canvasGroup, 0, 1, 0.5f));  //Show anim
        }



        void EnableLocationScheme(string targetSceneName)
        {
            for (int i = 0; i < locationSchemes.Length; i++)
            {
                // Exactly the images whose GameObject name equals the scene name are shown; with
                // no match, none are.
                bool enabled = locationSchemes[i].name == targetSceneName;
                locationSchemes[i].gameObject.SetActive(enabled);
            }
        }
        void UpdateInGameUsers()
        {
            Debug.LogError("REMOVEDD");
        }



        public void Hide()
        {
            StopAllCoroutines();
            state = LoadingScreenState.inActive;
            // The overlay itself is faded out by UpdateMainPanel once no in-game state is active.
            OnStateChanged(GameState.ActiveState);
            disconectionPanel.Reset();
        }

        void Reset()
        {
            canvasGroup.alpha = 0;
            gameObject.SetActive(false);
            // Unless OnPause returns early, this re-activates the object deactivated just above,
            // with the disconnection panel hidden.
            OnPause(false);
            disconectionPanel.Reset();
        }
        private void Start()
        {
            Reset();
            GameState.onStateChanged += OnStateChanged;
            OnStateChanged(GameState.ActiveState);
        }
        private void OnDestroy()
        {
            GameState.onStateChanged -= OnStateChanged;
        }
        private void Update()
        {
            // Update runs only while the object is active, so after the fade-out deactivates it,
            // Show or OnPause must activate it again.
            UpdateMainPanel();
            if (state == LoadingScreenState.inActive)
                return;
            switch (state)
            {
                case LoadingScreenState.beforeLoading:
                    Update_BeforeLoading();
                    break;
                case LoadingScreenState.afterLoading:
                    state = LoadingScreenState.inActive;
                    break;
                case LoadingScreenState.inActive:
                    break;
                // Within this class, only Hide moves state out of loading.
                case LoadingScreenState.loading:
                    break;
            }
            frameCtrl.UpdatePlayers();
        }
        void UpdateMainPanel()
        {
            if (GameState.AnyIngameState() || state != LoadingScreenState.inActive)
            {
                if (!gameObject.activeSelf || !background.raycastTarget)
                {
                    gameObject.SetActive(true);
                    canvasGroup.alpha = 0;
                    tipsShower.ShowNewTip();
                    background.raycastTarget = true;
                }
                if (canvasGroup.alpha < 1)
                {
                    // Alpha rises by 2 per second of unscaled time, capped at 0.1 per frame. At 60
                    // fps that is about 0.033 a frame, full in about 0.5 s, and it still runs with
                    // Time.timeScale at 0.
                    float alpha = canvasGroup.alpha + Mathf.Clamp(2 * Time.unscaledDeltaTime, 0, 0.1f);
                    canvasGroup.alpha = Mathf.Clamp01(alpha);
                }
            }
            else
            {
                if (gameObject.activeSelf)
                {
                    // The background stops catching clicks first, while alpha drops by up to 3 per
                    // second, capped at 0.15 per frame.
                    background.raycastTarget = false;
                    if (canvasGroup.alpha > 0)
                    {
                        float alpha = canvasGroup.alpha - Mathf.Clamp(3 * Time.unscaledDeltaTime, 0, 0.15f);
                        canvasGroup.alpha = Mathf.Clamp01(alpha);
                    }
                    if (canvasGroup.alpha <= 0)
                    { 
                        gameObject.SetActive(false);
                    }
                }
            }
        }
        void Update_BeforeLoading()
        {
            if (canvasGroup.alpha < 1)
                return;
            state = LoadingScreenState.loading;
        }

        void OnStateChanged(GameState.State state)
        {
            // Every state change goes through OnPause(true), whatever the new state.
            OnPause(true);
        }

        void OnPause(bool pauseValue)
        {
            // Does nothing during an in-game tutorial, on FinisBoard, or while a load is under
            // way.
            if (((GameState.AnyIngameState() && TutorialManager.TutorialIsActive) || GameState.ActiveState == GameState.State.FinisBoard))
                return;
            if (state != LoadingScreenState.inActive)
                return;
            // Outside game states only a call with false acts, and it hides the disconnection
            // panel.
            if (GameState.AnyIngameState() || !pauseValue)
            {
                gameObject.SetActive(true);
                disconectionPanel.gameObject.SetActive(pauseValue);
            }
        }
    }
}
