using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using Core.Visual.Animations;
using Core.Visual.Corpses;
using UnityEngine;

namespace Core.Visual
{
    /// <summary>
    /// The corpse left where an object dies: the corpse prefab, the death animation sets (one is
    /// picked at random), and how long and how fast the body sinks afterwards.
    /// </summary>
    [Serializable]
    public class CorpseOptions
    {
        public CorpseObject CorpsePrefab;
        public SimpleAnimationsSet[] AnimationSets;
        public float MoveDownTime = 2f;
        public float MoveDownSpeed = 0.5f;

        /// <summary>
        /// Takes the owner's visual away from it and hands it to a new corpse at the owner's place.
        /// Options without a corpse prefab leave no corpse.
        /// </summary>
        public void Create(IGameObject owner)
        {
            if (CorpsePrefab == null)
                return;

            var ownerTransform = owner.transform;
            var corpse = (CorpseObject) SharedSingletons.Game.Factories.GameObjectFactory.CreateObject(ownerTransform.position, ownerTransform.rotation, CorpsePrefab.gameObject);
            var visual = owner.GetActiveAspect<IVisualAspect>()?.DetachVisual();
            corpse.Initialize(visual, this, owner);
        }
    }
}
