/*
 * Picks a random tip whose level window fits the player's current level, or returns null when no
 * tip qualifies.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

using System.Linq;
using SolleTia.BackEnd;

namespace UI.UGUI
{
    public class TipsCtrl : MonoBehaviour
    {
        [Serializable]
        public struct Tip
        {
            [Serializable]
            public struct TipConditions
            {
                public int minPlayerLevel;
                public int maxPlayerLevel;
            }

            public string text;

            public TipConditions[] conditions;

            public GameObject imagePrefab;
        }

        public Tip[] tips;

        public Tip? GetRandomTip()
        {
            if(tips == null)
                return null;

            List<int> correctTipsIndices = new List<int>();

            for(int i = 0; i < tips.Length; i++)
            {
                // A tip with null conditions, or with an empty array, never becomes eligible.
                if(tips[i].conditions == null)
                    continue;

                foreach(var condition in tips[i].conditions)
                {
                    // Only the first condition is read, because both paths break. A tip qualifies
                    // when currentLevel is between minPlayerLevel − 1 and maxPlayerLevel − 1; with
                    // min 5 and max 10, levels 4 to 9 pass.
                    if(PlayFabUserInfoCtrl.currentLevel + 1 < condition.minPlayerLevel 
                        || PlayFabUserInfoCtrl.currentLevel >= condition.maxPlayerLevel)
                        break;

                    correctTipsIndices.Add(i);
                    break;
                }
            }

            if(correctTipsIndices.Count == 0)
                return null;

            // The integer Range overload excludes its upper bound, so every eligible index can be
            // drawn. The struct is returned as a copy.
            return tips[correctTipsIndices[UnityEngine.Random.Range(0, correctTipsIndices.Count)]];
        }
    }
}
