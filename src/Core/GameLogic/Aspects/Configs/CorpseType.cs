/*
 * Declares a byte enum of corpse kinds and a serializable pair that binds a corpse kind to its
 * corpse settings.
 */
using System;
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    public enum CorpseType : byte
    {
        Default,
        BloodExplosion
    }
    
    [Serializable]
    public struct CorpseSettingsType
    {
        [SerializeField] public CorpseType CorpseType;
        [SerializeField] public CorpseSettings CorpseSettings;
    }
}
