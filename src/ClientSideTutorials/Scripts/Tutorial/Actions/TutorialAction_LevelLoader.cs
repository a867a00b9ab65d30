/*
 * When loadMenu is set, the tutorial step leaves the current game through
 * ClientController.ExitToMenu, which is brought in by the static import of Core.Client.
 */
using UnityEngine;
using static Core.Client;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_LevelLoader : TutorialAction
    {
        public bool loadMenu;
        
        public override void StartAction()
        {
            if (loadMenu)
            {
                ClientController.ExitToMenu();
            }
        }
    }
}
