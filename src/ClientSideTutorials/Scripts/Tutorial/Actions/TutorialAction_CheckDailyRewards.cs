/*
 * Asks the window manager to check its custom windows through a coroutine delayed by a 0.666 time
 * offset after the step starts.
 */
using static Core.SharedSingletons;
using UI.UGUI;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_CheckDailyRewards : TutorialAction
    {
        public override void StartAction()
        {
            CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
            {
                WindowManager.CheckCustomWindows();
            }, 0.666f);
        }
    }
}
