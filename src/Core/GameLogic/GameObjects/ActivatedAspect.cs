/*
 * Exposes a network-synchronized activation flag and forwards every change of it to the
 * OnChangeActivate callback. InitializeSerializableVariables registers the flag with the network
 * aspect base and hooks its change event. AllAspectsStarted then pushes the current value once, so
 * listeners also learn the starting state when no change ever arrives.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.TrapAspects;
using System;
using UnityEngine;
using UnityEngine.Networking;

#pragma warning disable 0649
namespace Core.GameLogic.GameObjects
{
    [NetworkAspectProcessor(GameObjectType.SceneObject)]
    public class ActivatedAspect : BaseNetworkAspect, IActivatedAspect
    {
        public ActivatedAspectConfig Config { get { return GetConfig<ActivatedAspectConfig>(); } }
        public ActivatedAspectSceneConfig SceneConfig;

        public Action<bool> OnChangeActivate { get; set; }

        private readonly UnityHelpers.NetworkExtension.SerializableBool isActivated = new UnityHelpers.NetworkExtension.SerializableBool(false);
        public bool IsActivated { get { return isActivated.CurrentValue; } }

        public override void AllAspectsStarted()
        {
            IsActivateOnOnChange(isActivated.CurrentValue);
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(isActivated);
            isActivated.OnChangeValue += IsActivateOnOnChange;
        }

        private void IsActivateOnOnChange(bool value)
        {
            // Null-conditional, so a change with no subscriber is dropped.
            OnChangeActivate?.Invoke(value);
        }

        public override void Release() { }


    }
}
#pragma warning restore 0649
