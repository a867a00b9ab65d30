/*
 * Tracks a unit's rage, clamped between zero and a configurable maximum, and reports each change
 * through OnRageChanged. Network changes to the synced whole-number rage pass through OnChangeRage
 * into the clamping CurrentRage setter. StartAspect loads the limit and rate values from the
 * config for the owner before it seeds the current rage.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityHelpers.NetworkExtension;

namespace Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjects.GameObjectType.Unit)]
    public class RageAspect : BaseNetworkAspect, IRageAspect
    {
        private const float RageUpdateDelay = 0.2f;
        
        /// <summary>
        /// Synced copy of the rage as an unsigned whole number; each change to it feeds
        /// CurrentRage.
        /// </summary>
        private readonly SerializableUshort synchedCurrentRage = new SerializableUshort(0);

        public ComplexFloatValue MaxRage { get; } = new ComplexFloatValue(100);
        public ComplexFloatValue ChangingRagePerIteration { get; } = new ComplexFloatValue(1);
        public ComplexFloatValue RagePerDealingDamage { get; } = new ComplexFloatValue(1);
        public ComplexFloatValue RagePerDealingHeal { get; } = new ComplexFloatValue(1);
        public ComplexFloatValue RagePerReceivedDamage { get; } = new ComplexFloatValue(1);

        private RageAspectConfig Config => GetConfig<RageAspectConfig>();

        private float currentRage;
        private float rageUpdateTimeout;
        private bool giveRageByDealingDamage;
        private float giveRageDelay;

        public System.Action<float> OnRageChanged
        {
            get;
            set;
        }

        public float CurrentRage
        {
            get { return currentRage;}
            set
            {
                // Clamping happens before the equality check. For example, with MaxRage 100,
                // setting 150 stores 100, and setting 150 again raises no event.
                var val = Mathf.Clamp(value, 0, MaxRage.CurrentValue);
                if(currentRage.Equals(val))
                    return;

                currentRage = val;
                OnRageChanged?.SafeInfoke(val);
            }
        }

        public override void InitializeSerializableVariables()
        {
            // Only the current rage, MaxRage and ChangingRagePerIteration are registered for sync;
            // the three per-action rates stay local.
            AddNewVariable(synchedCurrentRage);
            synchedCurrentRage.OnChangeValue += OnChangeRage;
            
            AddNewVariable(MaxRage);
            AddNewVariable(ChangingRagePerIteration);
        }

        public override void StartAspect()
        {
            Config.MaxRage.InitializeValue(MaxRage, Owner.UserId);
            Config.ChangingRagePerIteration.InitializeValue(ChangingRagePerIteration, Owner.UserId);
            Config.RagePerDealingDamage.InitializeValue(RagePerDealingDamage, Owner.UserId);
            Config.RagePerDealingHeal.InitializeValue(RagePerDealingHeal, Owner.UserId);
            Config.RagePerReceivedDamage.InitializeValue(RagePerReceivedDamage, Owner.UserId);
            // This runs after the config values are loaded, so the clamp uses the configured
            // MaxRage rather than its default of 100.
            CurrentRage = synchedCurrentRage.CurrentValue;
        }

        public override void AllAspectsStarted()
        {
        }

        public override void Release()
        {
            MaxRage.Release();
            ChangingRagePerIteration.Release();
            RagePerDealingDamage.Release();
            RagePerDealingHeal.Release();
            RagePerReceivedDamage.Release();
        }

        private void OnChangeRage(ushort newValue)
        {
            CurrentRage = newValue;
        }
    }
}
