/*
 * Registers this object's transform as the tutorial arrow anchor for arrowId while enabled, and
 * removes it when disabled.
 */
using Tutorial.UGUI;
using UnityEngine;

public class NGUIArrowAnchor : MonoBehaviour
{
    [SerializeField] protected string arrowId;

    private void OnEnable()
    {
        UGUITutorialCtrl.AddTutorialArrow(arrowId, transform);
    }

    private void OnDisable()
    {
        UGUITutorialCtrl.RemoveTutorialArrow(arrowId);
    }
}
