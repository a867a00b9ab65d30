/*
 * Projectile aspect that keeps a synchronised target id and points an attack effect at the
 * matching object. The id is held in a SerializableUint registered in
 * InitializeSerializableVariables. Each change to it is looked up in the mode's object container,
 * and the effect is played or stopped to match. StartAspect builds the effect in a stopped state,
 * clears the id and sets up the think and damage timeouts. Update turns the effect every frame,
 * and Release destroys it.
 */
using JetBrains.Annotations;
using System;
using UnityEngine;
using UnityEngine.Networking;
using Core.GameLogic.Aspects;
using UnityHelpers.NetworkExtension;
using Core.Visual.Particles;

namespace Core.GameLogic.GameObjects
{
    [NetworkAspectProcessor(GameObjectType.Projectile)]
    public class SwarmAspect : BaseNetworkAspect, ISwarmAspect
    {
        const float THINK_TIMEOUT_BASE = 1.5f;
        const float THINK_TIMEOUT_RANGE = 1.0f;
        const float OFFSET_SELF_TARGET_WEIGHT = 0.5f;
        const float OFFSET_MIN_DELTA = 0.5f;

        public SwarmAspectConfig Config => GetConfig<SwarmAspectConfig>();

        SerializableUint target = new SerializableUint(0);

        void OnChangeValue(uint val)
        {
            // An id of 0 means no target. If a nonzero id finds nothing, Target is null and the
            // effect stops, the same as for 0.
            Target = (val == 0) ? null : SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(val);

            if (Target != null)
            {
                attackEffect?.Play();
            }
            else
            {
                attackEffect?.Stop();
            }

        }

        public IGameObject Target { private set; get; }

        public bool HasTarget => Target != null;


        IGameObject OwnerUnit { get; set; }


        Aspects.UpdateTimeout thinkTimeout;
        Aspects.UpdateTimeout damageTimeout;
        IParticleObject attackEffect;

        public override void StartAspect()
        {
            attackEffect = Config.TargetAttackEffect.SimpleCreateParticleObject(Owner.VisualRootTransform, Owner);
            attackEffect?.Stop();

            target.CurrentValue = 0;

            // Random.value lies in 0..1, so the think period falls between 1.0 and 2.0 seconds; a
            // value of 0.8 gives 1.5 + 0.3 = 1.8.
            thinkTimeout = new Aspects.UpdateTimeout(THINK_TIMEOUT_BASE + (UnityEngine.Random.value - 0.5f) * THINK_TIMEOUT_RANGE);
            thinkTimeout.End();

            damageTimeout = new Aspects.UpdateTimeout(Config.DamagePerioad);
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(target);
            target.OnChangeValue += OnChangeValue;
        }

        public Vector3 TargetAttackPosition => Target.Position + Config.TargetAttackOffset;

        public override void Release()
        {
            attackEffect?.Destroy();
        }

        public void Update()
        {
            // HasTarget guards TargetAttackPosition, which reads Target.Position and would throw
            // when Target is null.
            if (HasTarget && attackEffect != null)
            {
                attackEffect.transform.rotation = Quaternion.LookRotation(TargetAttackPosition - Owner.Position);
            }
        }

        Vector3 currectOffset = Vector3.zero;
    }
}
