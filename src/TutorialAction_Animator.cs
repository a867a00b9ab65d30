/*
 * Tutorial action that turns a referenced Animator component on or off when started.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UnityEngine;

public class TutorialAction_Animator : TutorialAction
{
    public Animator animator;
    public bool activate;
    public bool deactivate;

    /// <summary>
    /// With both flags set the animator ends disabled, because deactivation runs second; with
    /// neither set it stays unchanged.
    /// </summary>
    public override void StartAction()
    {
        if (activate)
        {
            ActivateAnimator(true);
        }
        if (deactivate)
        {
            ActivateAnimator(false);
        }
    }

    void ActivateAnimator(bool active)
    {
        if (animator == null)
        {
            return;
        }
        animator.enabled = active;
    }
}
