/*
 * Inspector-serializable pairing of an indicator prefab with the pool capacity to use for it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    [Serializable]
    public class UIMinimapIndicatorPoolInfo
    {
        public UIMiniMapIndicator indicatorPrefab;
        public int poolCapacity;
    }
}
