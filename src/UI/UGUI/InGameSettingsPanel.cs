/*
 * On each enable, shows only the skip-tutorial group during a tutorial, or the leave and forfeit
 * groups during a game.
 */
using UnityEngine;
using UI.UGUI;

namespace UI.UGUI
{
    public class InGameSettingsPanel : MonoBehaviour
    {
        public GameObject leaveButtonUIGroup;
        public GameObject forfeitButtonUIGroup;
        public GameObject skipTutorialButtonUIGroup;

        void OnEnable()
        {
            if(TutorialManager.TutorialIsActive)
            {
                leaveButtonUIGroup.SetActive(false);
                forfeitButtonUIGroup.SetActive(false);
                skipTutorialButtonUIGroup.SetActive(true);
            }
            else if(GameState.AnyIngameState())
            {
                leaveButtonUIGroup.SetActive(true);
                forfeitButtonUIGroup.SetActive(true);
                skipTutorialButtonUIGroup.SetActive(false);
            }
        }
    }
}
