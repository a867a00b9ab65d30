/*
 * Whether a damage change happens before or after modifications are applied.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.GameObjects 
{
    [Serializable]
    public enum TimeIntervalOfChangeDamage
    {
        BeforeApplyingModification, AfterApplyingModifications
    }
}
