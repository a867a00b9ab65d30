/*
 * Contract for a monitor bound to a caster and target through either Initialize overload, exposing
 * the current condition result, an event carrying the context, the monitor itself and a bool, and
 * Release.
 */
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using System;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    public interface IConditionMonitor
    {
        IGameObject Caster { get; }
        IGameObject Target { get; }
        bool GetCondition();

        event Action<ProcessContext, IConditionMonitor, bool> OnConditionCnahge;

        void Initialize(ProcessContext context, IGameObject caster, IGameObject target);

        void Initialize(ProcessContext context, string caster, string target);

        void Release();
    }
}
