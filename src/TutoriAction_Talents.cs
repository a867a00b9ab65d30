/*
 * Tutorial action whose start only writes an error to the Unity log.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UnityEngine;

public class TutoriAction_Talents : TutorialAction
{
    public override void StartAction()
    {
        Debug.LogError("REMOVED");
    }
}
