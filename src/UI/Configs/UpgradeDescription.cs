/*
 * Serializable pair of text arrays holding upgrade descriptions and characteristic values.
 */
using System;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Configs
{
    [Serializable]
    public class UpgradeDescription
    {
        public string[] Descriptions;
        public string[] CharacteristicsValues;
    }
}
