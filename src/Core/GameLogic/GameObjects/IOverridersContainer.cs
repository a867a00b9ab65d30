/*
 * Declares a holder of override pairs that looks up the override for a Unity object and returns it
 * as the same type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public interface IOverridersContainer
    {
        void AddObjectOverriders(IEnumerable<IObjectOverridePair> overrides);
        TObj GetOverrideForObject<TObj>(TObj obj) where TObj : UnityEngine.Object;
    }
}
