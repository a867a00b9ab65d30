/*
 * Forwards a button click to the tutorial event controller as a named event with a configurable
 * boolean value.
 */
using UnityEngine;

/// <summary>
/// Кнопка которая может отслеживать определённые события.
/// </summary>
public class UITutorialButton : MonoBehaviour
{
    public string onClickEvent;
    public bool onClickValue = true;

    public void OnClick()
    {
        // An unset event name only logs a message, so no event is raised.
        if (string.IsNullOrEmpty(onClickEvent))
        {
            Debug.Log("onClickEvent - is empty!");
            return;
        }
        TutorialEventsCtrl.SetEvent(onClickEvent, onClickValue);
    }
}
