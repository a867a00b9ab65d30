/*
 * Tracks an object's current health and reports each change through OnHealthChange. Health reaches
 * this aspect by two routes: the change handler of the synchedHealth serializable variable, and
 * the RpcCurrentHealth client RPC. Both routes write CurrentHealth. MaxHealth and ExtraHealth are
 * complex values registered for serialization. They are seeded from the config with the owner's
 * user id at start and released on Release.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;

namespace Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower)]
    public partial class HealthAspect : BaseNetworkAspect, IHealthAspect
    {
        private HealthAspectConfig Config => GetConfig<HealthAspectConfig>();

        /// <summary>
        /// Current health as a fraction of the max: for example, 30 of 120 gives 0.25. ExtraHealth
        /// is not counted here.
        /// </summary>
        public float HealthPercent => CurrentHealth / MaxHealth.CurrentValue;

        public Action<float> OnHealthChange { get; set; }

        [SerializeField] private float currentHealth;
        public float CurrentHealth
        {
            get => currentHealth;
            protected set
            {
                // float.Epsilon is the smallest positive float, so any real difference passes,
                // while writing the same value again raises no event.
                if (Math.Abs(currentHealth - value) > float.Epsilon )
                {
                    currentHealth = value;
                    OnHealthChange?.Invoke(value);
                }
            }
        }

        public override void StartAspect()
        {
            MaxHealth.InitializeValue(Config.MaxHealth, Owner.UserId);
            ExtraHealth.InitializeValue(Config.ExtraHealth, Owner.UserId);
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(MaxHealth);
            AddNewVariable(ExtraHealth);
            
            // synchedHealth is a ushort, so health arriving through this variable is a whole
            // number from 0 to 65535 before it is stored as a float.
            AddNewVariable(synchedHealth);
            synchedHealth.OnChangeValue += OnNewSynchedHealth;
        }

        public override void Release()
        {
            MaxHealth.Release();
            ExtraHealth.Release();
        }

        private void OnNewSynchedHealth(ushort newValue)
        {
            CurrentHealth = newValue;
        }

        public virtual void DealDamage(float value)
        {
        }

        [ClientRpc]
        [UsedImplicitly]
        private void RpcCurrentHealth(float currentSetHealth)
        {
            CurrentHealth = currentSetHealth;
        }
        
        public virtual Core.ComplexValue.ComplexFloatValue MaxHealth { get; protected set; } = new Core.ComplexValue.ComplexFloatValue(1);

        public Core.ComplexValue.ComplexFloatValue ExtraHealth { get; } = new Core.ComplexValue.ComplexFloatValue(0);

        private readonly SerializableUshort synchedHealth = new SerializableUshort(0);
    }
}
