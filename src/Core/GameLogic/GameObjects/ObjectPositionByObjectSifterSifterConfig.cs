/*
 * Asset-creatable sifter that resolves a target through TargetSifter and returns that target's
 * Position. When SampleToNavmesh is on, the position is moved to the nearest navmesh point.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.AI;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "EvaluateObjectPositionConfig", menuName = "Configs/ContextSifts/EvaluateObjectPositionConfig")]
    [SerializeConfigInfo("Получается позицию указанного объекта")]
    public partial class ObjectPositionByObjectSifterSifterConfig : ContextSiftterVector3Config
    {
        public override Vector3 Evaluate(ProcessContext context)
        {
            var targetPosition = TargetSifter.Evaluate(context).Position;

            NavMeshHit hit;
            // Searches within 5 units on area mask 1; if nothing is found, the raw target position
            // is returned unchanged.
            if (SampleToNavmesh && NavMesh.SamplePosition(targetPosition, out hit, 5f, 1))
            {
                targetPosition = hit.position;
            }

            return targetPosition;
        }
    }
}
