using UI.UGUI;
using UnityEngine;

/// <summary>
/// Компонент, который отправляет событие туториала при включении и выключении объекта.
/// </summary>
public class UITutorialEvent : MonoBehaviour
{
    public string eventName;

    private void OnEnable()
    {
        // Events are sent only while the tutorial is active, so toggling the object outside it
        // reports nothing.
        if (!TutorialManager.TutorialIsActive) return;
        TutorialEventsCtrl.SetEvent(eventName, true);
    }

    private void OnDisable()
    {
        // Disabling reports false for the same name, letting the tutorial see the object hidden
        // again.
        if (!TutorialManager.TutorialIsActive) return;
        TutorialEventsCtrl.SetEvent(eventName, false);
    }
}
