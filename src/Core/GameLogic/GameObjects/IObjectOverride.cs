/*
 * Declares pairs that map a Unity object to its override, and containers that enumerate such
 * pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public interface IObjectOverridePair
    {
        UnityEngine.Object From { get; }
        UnityEngine.Object To { get; }
    }
    
    public interface IObjectOverridesContainer
    {
        IEnumerable<IObjectOverridePair> GetPairsEnumerable();
    }
}
