/*
 * Serializable plain data record grouping an int level, a string key and a list of
 * GameplayItemInfo entries.
 */
using System;
using System.Collections.Generic;
using UI.UGUI;

namespace Assets.Scripts.UI.ResultScreen
{
    [Serializable]
    public class RoadMapLevelUnlockableItemsInfo
    {
        public int level;
        public string additionalInfoKey;
        public List<GameplayItemInfo> levelUnlockableItems;

    }

}
