/*
 * Abstract base for override assets. Each subclass supplies its object-to-object pairs through
 * GetPairsEnumerable, which ObjectOverrideExtensions.AddOverides can consume.
 */
using Core.GameLogic.Aspects.Configs;
using JetBrains.Annotations;
using System.Collections.Generic;

namespace Core.GameLogic.GameObjects
{
    public abstract class BaseObjectOverridesConfig : UnionConfig, IObjectOverridesContainer
    {
        public abstract IEnumerable<IObjectOverridePair> GetPairsEnumerable();
    }
}
