/*
 * Shows or hides lobby buttons according to the player's level and match count. It re-checks
 * whenever statistics or read-only data update, and again each time the component is enabled. Open
 * ignored objects and the Upgrades or Shop panels postpone the re-check. The re-check activates
 * every button and then hides the buttons listed in the chosen ButtonDisableValue.
 */
using SolleTia.BackEnd;
using System;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUIFrontend
{
    /// <summary>
    /// Отключатель кнопок.
    /// </summary>
    public class ButtonsDisabler : MonoBehaviour
    {
        /// <summary>
        /// Значения выключения.
        /// </summary>
        [SerializeField] private ButtonDisableValue[] values;

        /// <summary>
        /// Все кнопки.
        /// </summary>
        [SerializeField] private GameObject[] allButtons;

        /// <summary>
        /// Объекты, в которых необходимо игнорировать запросы на перепроверку активности объекта
        /// </summary>
        [SerializeField] private GameObject[] ignoredObjects;

        /// <summary>
        /// Подписка на необходимые события.
        /// </summary>
        private void Awake()
        {
            PlayFabUserInfoCtrl.OnUpdateStatistics += OnUpdateStatistics;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateStatistics;
        }

        /// <summary>
        /// Отписка от нужных событий.
        /// </summary>
        private void OnDestroy()
        {
            PlayFabUserInfoCtrl.OnUpdateStatistics -= OnUpdateStatistics;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateStatistics;
        }

        /// <summary>
        /// Коллбэк на обновление текущей статистики.
        /// </summary>
        private void OnUpdateStatistics()
        {
            // If any ignored object is active, the whole re-check is skipped, so buttons keep
            // their current state.
            foreach (GameObject ignored in ignoredObjects)
            {
                if (ignored.activeSelf)
                {
                    return;
                }
            }

            if (UIPanelsHandler.CurrentHandledPanel == HandledPanel.Upgrades)
            {
                return;
            }

            if (UIPanelsHandler.CurrentHandledPanel == HandledPanel.Shop)
            {
                return;
            }

            // Calls the enable handler directly, reusing its full re-check logic.
            OnEnable();
        }

        /// <summary>
        /// Коллбэк на активацию объекта.
        /// </summary>
        private void OnEnable()
        {
            ButtonDisableValue value = null;

            // The loop does not break, so the last matching set wins. Example: with sets A (level
            // 3, 5 battles) and B (level 3, 10 battles), a level-3 player with 12 matches gets B,
            // and one with 7 matches gets A.
            foreach (ButtonDisableValue set in values)
            {
                if (PlayFabUserInfoCtrl.currentLevel == set.LevelToDisable && PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT) >= set.BattlesCount)
                {
                    value = set;
                }
            }

            // Every button is re-activated first, so buttons hidden by an earlier set come back
            // when no set matches or a different set applies.
            foreach (GameObject button in allButtons)
            {
                button.SetActive(true);
            }

            if (value != null)
            {
                foreach (GameObject button in value.ButtonsToDisable)
                {
                    // Null entries in a set are skipped.
                    if (button != null)
                    {
                        button.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Значения выключения кнопки.
    /// </summary>
    [Serializable]
    public class ButtonDisableValue
    {
        public string Name;

        public GameObject[] ButtonsToDisable;

        public int LevelToDisable;

        public int BattlesCount;
    }
}
