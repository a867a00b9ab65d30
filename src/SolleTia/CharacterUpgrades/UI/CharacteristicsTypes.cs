/*
 * Serializable inspector record that pairs a characteristic id and its translation key with two UI
 * images.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable InconsistentNaming
namespace SolleTia.CharacterUpgrades.UI
{
    [Serializable]
    internal class CharacteristicsTypes
    {
        public string CharacteristicsId;
        public string CharacteristicsTranslation;
        public Image CharacteristicsImage;
        public Image RightCharacteristicsImage;
    }
}
// ReSharper restore InconsistentNaming
