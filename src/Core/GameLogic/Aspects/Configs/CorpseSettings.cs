/*
 * Serializable corpse settings: offset particle objects shown on death, plus corpse options.
 */
using System;
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    public struct CorpseSettings
    {
        [SerializeField] public OffsetedParticleObject[] OnDeathParticlesObjects;
        [SerializeField] public CorpseOptions CorpseOptions;
    }
}
