/*
 * Deactivates the hint object on Awake once the player's current level exceeds 8; at level 8 or
 * below it stays.
 */
namespace UI.UGUI.TutorialHelpers
{
    using UnityEngine;
    using SolleTia.BackEnd;

    public class StickHintHelper : MonoBehaviour
    {
        private const int MaxLevelToShow = 8;

        private void Awake()
        {
            if (PlayFabUserInfoCtrl.currentLevel > MaxLevelToShow)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
