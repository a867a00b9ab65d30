/*
 * Returns the position of the context object stored under the string form of GameObjectId. When
 * SampleToNavmesh is set, it snaps that position to the nearest navmesh point within 5 units for
 * area mask 1, and keeps the raw position if none is found.
 */
using System;
using Core.GameLogic;
using Core.GameLogic.Behaviours;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Util;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Получается позицию указанного объекта")]
    [CreateAssetMenu(fileName = "EvaluateObjectPositionConfig", menuName = "Configs/ContextSifts/EvaluateObjectPositionConfig")]
    public partial class ObjectPositionSifterConfig : ContextSiftterVector3Config
    {
        public override Vector3 Evaluate(ProcessContext context)
        {
            var position = context.Get<IGameObject>(GameObjectId.ToString()).Position;
            UnityEngine.AI.NavMeshHit navMeshHit;

            if(SampleToNavmesh)
                if (UnityEngine.AI.NavMesh.SamplePosition(position, out navMeshHit, 5, 1))
                {
                    position = navMeshHit.position;
                }	
            
            return position;
        }
    }
}
