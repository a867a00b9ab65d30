/*
 * Boolean test of a caster against a target, given either as game objects or as string ids
 * together with a ProcessContext.
 */
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    public interface ICondition
    {
        bool GetCondition(IGameObject caster, IGameObject target);

        bool GetCondition(ProcessContext context, string casterId, string targetId);
    }
}
