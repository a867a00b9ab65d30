/*
 * Builds a row of level entries along a progress bar, one for each level from 1 to maxLevel + 1.
 * It places them at fixed spacing and marks each as opened or locked from the starting level.
 * OpenLevel later unlocks a single entry by its list index.
 */
using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using SolleTia.BackEnd;
using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIUnlockableItemsController : MonoBehaviour
    {

        [SerializeField]
        private UIUnlockableLevelInformation unlockableLevelInformationPrefab;
        [SerializeField]
        private RectTransform progressBar;


        public void Initialize(float offsetFromProgressEdge, float distanceBetweenLevelCircles, int startLevel)
        {
            var offset = offsetFromProgressEdge;

            for (int i = 1; i <= PlayFabUserInfoCtrl.maxLevel + 1; i++)
            {
                var instance = Instantiate(unlockableLevelInformationPrefab);
                // An entry counts as opened when i - 1 <= startLevel, so startLevel 2 opens the
                // entries labelled 1, 2 and 3.
                instance.Initialize(i, i - 1 <= startLevel);

                instance.RectTransform.SetParent(progressBar, false);
                // Entry i sits at offsetFromProgressEdge + (i - 1) * distanceBetweenLevelCircles;
                // with 20 and 100, entry 3 lands at x = 220.
                instance.RectTransform.anchoredPosition = new Vector2(offset, 0);
                offset += distanceBetweenLevelCircles;

                unlockableLevelItems.Add(instance);


            }
        }

        public void OpenLevel(int level)
        {
            // Index level holds the entry labelled level + 1. An index outside 0..maxLevel makes
            // List throw ArgumentOutOfRangeException.
            unlockableLevelItems[level].Open();
        }

        private List<UIUnlockableLevelInformation> unlockableLevelItems = new List<UIUnlockableLevelInformation>();
    }
}
