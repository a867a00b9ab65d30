/*
 * When started, asks TutorialManager to finish the serialized tutorial type, passing false, but
 * only when finishTutorialPart is set.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UI.UGUI;
using UnityEngine;

public class TutorialAction_GameState : TutorialAction
{
    public bool setFrontendState = false;
    [SerializeField]
    protected bool finishTutorialPart;
    [SerializeField]
    protected TutorialType finishTutorialType;    

    public override void StartAction()
    {
        if (finishTutorialPart)
            TutorialManager.FinishTutorialPart(finishTutorialType, false);
    }
}
