/*
 * Abstract ScriptableObject base for configs that pick a value out of a process context; it
 * declares no members itself.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Конфиг получаемого объекта из контекста")]
    public abstract class ContextSiftterConfig : UnityEngine.ScriptableObject
    {
    }
}
