/*
 * Holds a skill's shared state, namely its state machine, target, forced direction and cooldown
 * end, and fills it from network data. The constructor resolves the owner, sets NotReady and seeds
 * the cast time from the config. OnCustomDeserialize then overwrites state, direction, cooldown
 * end and target on each update, and Release frees the cast-time value. Changes made through the
 * State setter or SetState raise OnStateChange.
 */
using Core.ComplexValue;
using Core.Configs;
using Core.Factories;
using Core.GameLogic.Configures;
using Core.Visual.Particles;
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;

namespace Core.GameLogic.GameObjects
{
    public partial class Skill<TConfig> : ISkill where TConfig : SkillConfig
    {
        protected readonly TConfig config;

        protected const float RAGE_DELTA_VALUE = 0.1f;
        
        private SkillState state;

        private float currentCastingTime;
        private float coolDownBlockTime;

        private IGameObject currentTarget;

        /// <summary>
        /// Seconds left until CoolDownBlockTime in game time, floored at zero. With a block time of
        /// 12.5 and a game time of 10 it gives 2.5, and from game time 12.5 onward it gives 0.
        /// </summary>
        public float CurrentCooldownTime => Mathf.Clamp(CoolDownBlockTime - SharedSingletons.Game.InGameTime.TotalGameTime, 0, float.MaxValue);
        public IGameObject Owner { get; }
        private ComplexFloatValue coolDownFloatValue { get; }
        private ComplexFloatValue castTimeFloatValue { get; }
        private ComplexFloatValue targetSearchRange { get; }
        public SkillConfig Config => config;
        public bool IsReady => State == SkillState.Ready;

        public SkillState State
        {
            get { return state; }
            protected set
            {
                // Setting the current value returns early, so listeners never see the same state
                // reported twice in a row.
                if (state == value) return;

                state = value;
                // Listeners run before the per-state handling below, so a handler reacting to
                // Ready still sees the old forced direction.
                OnStateChange?.Invoke(this, value);
                switch (value)
                {
                    case SkillState.OnCastingPrepare:
                        break;
                    case SkillState.OnCastingUse:
                        break;
                    case SkillState.CooldownAfterUse:
                        break;
                    // Entering Ready drops any forced direction, so the next
                    // CalculateDestinationPosition falls back to the target.
                    case SkillState.Ready:
                        destinationDirection = Vector3.zero;
                        break;
                    case SkillState.NotReady:
                        break;
                }
            }
        }

        public event Action<ISkill, SkillState> OnStateChange;

        /// <summary>
        /// Returns a vector relative to the owner, not a world position. A forced direction wins;
        /// otherwise it returns the offset to the current target, or zero when there is no live
        /// target. An owner at (1,0,1) and a target at (4,0,5) give (3,0,4).
        /// </summary>
        public Vector3 CalculateDestinationPosition(Vector3 ownerPosition)
        {
            if (destinationDirection != Vector3.zero)
            {
                return destinationDirection;
            }
            if (CurrentTarget == null || currentTarget.IsDestroyed)
            {
                return Vector3.zero;
            }
            return CurrentTarget.Position - ownerPosition;
        }

        public IGameObject CurrentTarget
        {
            get => currentTarget;
            protected set => currentTarget = value;
        }

        protected float CoolDownBlockTime
        {
            get
            {
                return coolDownBlockTime;
            }
            set
            {
                coolDownBlockTime = value;
            }
        }

        public Skill(TConfig skillConfig, IGameObject owner)
        {
            coolDownFloatValue = new ComplexFloatValue(1, true, null);
            castTimeFloatValue = new ComplexFloatValue(1, true, null);
            targetSearchRange = new ComplexFloatValue(1, true, null);
            destinationDirection = Vector3.zero;


            config = skillConfig;
            // A proxy owner is replaced by its ProxyObject, but the cast-time value below still
            // uses the UserId of the owner as passed in.
            if (owner is IProxyTarget<INetworkGameObject> proxyOwner)
            {
                Owner = proxyOwner?.ProxyObject;
            }
            else
            {
                Owner = owner;
            }

            // No handler can be attached while the constructor runs, so this sets the initial
            // state without notifying anyone.
            State = SkillState.NotReady;

            // Copies the plain CastTime into CastTimeData before initializing, so the computed
            // cast time starts from the configured value. currentCastingTime keeps that initial
            // result.
            Config.CastTimeData.BaseValue = Config.CastTime;
            castTimeFloatValue.InitializeValue(Config.CastTimeData, owner.UserId);
            currentCastingTime = castTimeFloatValue.CurrentValue;
        }

        public void SetState(SkillState newState)
        {
            State = newState;
        }

        public void ForceSetDirection(Vector3 destinationVector)
        {
            destinationDirection = destinationVector;
        }

        /// <summary>
        /// Returns the configured CastTime, not the value computed through castTimeFloatValue.
        /// </summary>
        public float GetCastTime()
        {
            return config.CastTime;
        }

      

        /// <summary>
        /// Field order must match the writer exactly: a state byte for the initial state only, then
        /// the compressed direction, the cooldown end time, a target flag and, if set, the target
        /// id. Derived classes read their own fields after calling this.
        /// </summary>
        public virtual void OnCustomDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            if (isInitialState)
            {
                // Assigning through the State setter raises OnStateChange when the received state
                // differs from the current one.
                State = (SkillState)networkReader.ReadByte();
            }
            // The direction is read on every update and replaces any direction set through
            // ForceSetDirection.
            destinationDirection = new NetworkCompressionExtensions.CompressedVectorDirectionXYZ(networkReader).ToVector3();
            CoolDownBlockTime = networkReader.ReadSingle();
            var targetExist = networkReader.ReadBoolean();
            if (targetExist)
            {
                var targetId = networkReader.ReadUInt32();
                // The received id is resolved through the game mode's object container.
                CurrentTarget = SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(targetId);
            }
            else
            {
                CurrentTarget = null;
            }
        }
        

        public virtual void UpdateClient()
        {
        }

        /// <summary>
        /// Frees only the cast-time value and clears the forced direction. State, target and
        /// cooldown end are left as they are.
        /// </summary>
        public virtual void Release()
        {
            castTimeFloatValue.Release();
            destinationDirection = Vector3.zero;
        }
    }
}
