/*
 * Hides its own GameObject whenever game popups are shown, and otherwise shows it only while the
 * player's level is at most maxLevelToShow. Start subscribes to the popup-state event and applies
 * the current state at once; OnDestroy unsubscribes.
 */
using Assets.Scripts.UI.Common;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;

namespace InGameTutorialsAssistants
{
    public class AssistantToSpecificLevel : MonoBehaviour
    {
        [SerializeField] private int maxLevelToShow = 3;

        [UsedImplicitly]
        void Start()
        {
            UIGamePopupsController.OnPopupsShowedStateChanged += OnPopupsShowedStateChanged;
            // Applies the state in effect now instead of waiting for the next change event.
            OnPopupsShowedStateChanged(UIGamePopupsController.CurrentShowedState);
        }

        void OnDestroy()
        {
            UIGamePopupsController.OnPopupsShowedStateChanged -= OnPopupsShowedStateChanged;
        }

        void OnPopupsShowedStateChanged(bool showState)
        {
            if(showState) { gameObject.SetActive(false); return; }

            // With the default of 3, levels 1 to 3 show the object and level 4 hides it.
            gameObject.SetActive(PlayFabUserInfoCtrl.currentLevel <= maxLevelToShow);
        }
    }
}
