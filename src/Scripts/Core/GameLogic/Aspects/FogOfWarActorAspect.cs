/*
 * Tracks whether a networked object is visible to the local user's team and whether it is flagged
 * invisible. Visibility arrives as a byte holding team membership, either in the initial snapshot
 * or through the RpcForceSynch client RPC. Each time, the byte is decoded against the local user's
 * team, and IsVisible fires OnVisibleChanged only on a change. Invisibility is a ComplexBoolValue
 * registered as a serialized variable and seeded from config once all aspects have started. Its
 * changes are relayed through OnInvisibleChanged.
 */
using JetBrains.Annotations;
using System;
using UnityEngine;
using Core.FogOfWar;
using Core;
using Core.ComplexValue;
using Core.GameLogic.Configs;
using Core.GameLogic.GameObjects;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using static Core.SharedSingletons;
using UnityEngine.Networking;
using Core.GameLogic.Aspects.Configs;
using Byte = System.Byte;
using Debug = System.Diagnostics.Debug;

namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(new[]
        {
            GameObjectType.Unit, GameObjectType.SceneObject, GameObjectType.Tower, GameObjectType.Projectile,
            GameObjectType.Aura
        })]
    public partial class FogOfWarActorAspect : BaseNetworkAspect, IFogOfWarActorAspect
    {
        private FogOfWarActorAspectConfig Config => GetConfig<FogOfWarActorAspectConfig>();
        // With no local user this is Team.NotSetted, so decoding then tests that value.
        private Team userTeam => Game.InGameUsers.LocalUser?.Team ?? Team.NotSetted;

        public Action<bool> OnVisibleChanged { get; set; }
        public Action<bool> OnInvisibleChanged { get; set; }

        public ComplexBoolValue IsInvisible { get; } = new ComplexBoolValue(false);

        private const float UPDATE_POSITION_DISTANCE = 0.1f;

        public bool IsVisible
        {
            get { return isVisible; }
            private set
            {
                if (isVisible == value) return;

                isVisible = value;
                OnVisibleChanged?.Invoke(isVisible);
            }
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(IsInvisible);

            // Subscribed at registration, so every later value change is relayed as
            // OnInvisibleChanged.
            IsInvisible.OnChangeValue += OnIsInvisibleValueChanged;
        }

        public void OnIsInvisibleValueChanged(bool isInvisible)
        {
            OnInvisibleChanged?.Invoke(isInvisible);
        }

        public override void StartAspect()
        {
        }

        public override void AllAspectsStarted()
        {
            IsInvisible.InitializeValue(Config.IsInvisible, Owner.UserId);
        }

        public override void Release()
        {
            IsInvisible.Release();
        }

        // Only the initial snapshot carries the visibility byte; later updates read nothing here
        // and visibility changes come through RpcForceSynch.
        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
            {
                hashSetbyte = reader.ReadByte();
                IsVisible = hashSetbyte.SerializedVisibleDictionaryHasTeam(userTeam);
                return;
            }
        }

        private byte hashSetbyte;

        [ClientRpc]
        protected void RpcForceSynch(byte hashMask)
        {
            hashSetbyte = hashMask;
            // Decoded again for the local team, so IsVisible fires its event only if the result
            // differs.
            IsVisible = hashSetbyte.SerializedVisibleDictionaryHasTeam(userTeam);
        }

        private   const float FLOAT_COMPARE_DELTA = 0.1f;
        private bool isVisible;
    }
}
