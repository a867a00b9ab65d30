/*
 * Pairs a chip count with the button that sells that pack.
 */
using System;
using UnityEngine;
namespace SolleTia.CharacterUpgrades.UI
{
    [Serializable]
    public class BuyChipPackButtonWithCount
    {
        public int ChipsCount;
        public BuyChipPackButton PackButton;
    }
}
