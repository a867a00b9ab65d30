/*
 * Serializable wrapper holding one CorpseType, editable in the Unity inspector.
 */
using System;
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    public struct ContextCorpseType
    {
        [SerializeField] public CorpseType CorpseType;
    }
}
