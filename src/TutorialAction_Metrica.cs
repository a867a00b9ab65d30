/*
 * Reports the configured Key as a tutorial event to both Metrica and StatisticCtrl when the action
 * starts.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UnityEngine;

public class TutorialAction_Metrica : TutorialAction
{
    public string Key;
    public override void StartAction()
    {
        Core.Metrica.Metrica.ReportEventTutorial(Key);
        StatisticCtrl.ReportEventTutorial(Key);
    }
}
