/*
 * Pre-battle rules window. Awake registers the static Instance, which OnDestroy clears, and can
 * run ProcessTutorials. ShowWindow stores a callback, sets the message and stops any dynamic
 * tutorials. OnButtonOkPressed reports metrics, runs the callback, starts the combat tutorial part
 * and hides the window. InitAutoStart can schedule that press automatically.
 */
using System;
using Core;
using Core.Metrica;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;
using static Core.SharedSingletons;

namespace UI.UGUI
{
    public class StartDeathMatchForestTutorialWindow : MonoBehaviour
    {
        public static StartDeathMatchForestTutorialWindow Instance;

        [SerializeField]
        protected Text message;
        [SerializeField]
        private float timeToStart = 20;       

        private Action savedCallback;
        /// <summary>
        /// Static, so it is shared across instances; ShowWindow resets it and the press sets it,
        /// which stops the timer from pressing twice.
        /// </summary>
        private static bool isOkPressed;

        [SerializeField]
        private bool launchProcessTutorial;


        [SerializeField]
        private bool initAutoStart;

        public void ShowWindow(Action confirmationCallback)
        {
            isOkPressed = false;

            savedCallback = confirmationCallback;
            message.text = Localization.Get("tutorial_schematic_rules_tdm_victory_conditions");
            gameObject.SetActive(true);

            if (DynamicTutorialsController.Instance != null)
            {
                DynamicTutorialsController.Instance.StopAllTutorials();
            }
        }

        public void InitAutoStart()
        {
            if (initAutoStart)
            {
                // After timeToStart (20 by default) the callback presses OK unless the player
                // already has; nothing is scheduled when initAutoStart is false.
                CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                {
                    if (!isOkPressed)
                    {
                        OnButtonOkPressed();
                    }
                }, timeToStart);
            }
        }

        public void OnButtonOkPressed()
        {
            isOkPressed = true;
            Metrica.ReportEventTutorial("09_to_battle_button");
            StatisticCtrl.ReportEventTutorial("09_to_battle_button");
            savedCallback?.Invoke();
            // Clearing the callback means a later press cannot run it a second time.
            savedCallback = null;

            TutorialManager.StartTutorialPart(TutorialType.TutorialCombat);
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            Instance = null;
        }

        void Awake()
        {
            Instance = this;

            if (launchProcessTutorial)
            {
                TutorialManager.ProcessTutorials();
            }
        }
    }
}
