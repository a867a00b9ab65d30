/*
 * Empty ScriptableObject subclass that GameObjectConfig derives from.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    public class UnionConfig : ScriptableObject
    {
        
    }
}
