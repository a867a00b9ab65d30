/*
 * Abstract serializable base for configs that compute a Vector3 from a ProcessContext; each
 * subclass supplies Evaluate.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public abstract class ContextSiftterVector3Config : ContextSiftterConfig, IContextSift<Vector3>
    {
        public abstract Vector3 Evaluate(ProcessContext context);
    }
}
