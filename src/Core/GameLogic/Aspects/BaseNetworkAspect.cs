/*
 * Network counterpart of the plain aspect base, built on a smart serializer behaviour, with the
 * same Initialize, Awake and empty hooks. Deserialization needs a config to be present. For
 * initial state it also needs a leading flag before subclasses read their own data in
 * OnDeserializeAspect. StartCommand builds a command message header that subclasses can append
 * arguments to.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;
using Core.GameLogic.Morphing;

namespace Core.GameLogic.Aspects
{
    public abstract class BaseNetworkAspect : NetworkBehaviourSmartSerializer, INetworkAspect
    {
        private IGameObject _owner;

        public Action<INetworkAspect> OnReceivedInitNetworkData { get; set; }

        public IGameObject Owner
        {
            get => _owner;
            private set => _owner = value;
        }

        public Type InterfaceType { get; set; }
        public AspectConfig AspectConfig { get; private set; }

        public virtual void StartAspect()
        {
        }

        public virtual void Morph(IGameObject oldObject, Stack<MorphingObject> stack)
        {
        }

        public virtual void DeMorph(IGameObject oldObject, Stack<MorphingObject> stack)
        {
        }


        public virtual void AllAspectsStarted()
        {
        }

        //--- custom serializer
        public override void InitializeSerializableVariables()
        {
        }

        /// <summary>
        /// True when any bit of bit is set in mask, e.g. bit 0x04 with mask 0x06 gives true, with
        /// mask 0x03 false.
        /// </summary>
        protected bool IsBitSerialized(byte bit, byte mask)
        {
            return (mask & bit) != 0;
        }

        /// <summary>
        /// Starts disabled so Unity does not run this behaviour's per-frame callbacks until
        /// something enables it.
        /// </summary>
        protected virtual void Awake()
        {
            enabled = false;
        }

        public virtual void Initialize(IGameObject owner, AspectConfig aspectConfig)
        {
            Owner = owner;
            AspectConfig = aspectConfig;
        }

        /// <summary>
        /// Direct cast: a config of another type throws InvalidCastException, while a null config
        /// gives null.
        /// </summary>
        protected TConfig GetConfig<TConfig>() where TConfig : AspectConfig => (TConfig) AspectConfig;

        /// <summary>
        /// Subclasses read their data in OnDeserializeAspect; the weaver's pass-through overrides
        /// call this first.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool isInitialState)
        {
            try
            {
                // Before Initialize there is no config, so the whole payload is left unread, base
                // data included.
                if(AspectConfig == null)
                {
                    return;
                }

                base.OnDeserialize(reader, isInitialState);

                var deserializeAspect = true;
                // Only initial state carries the leading flag; delta updates always go on to the
                // aspect's data.
                if (isInitialState)
                {
                    deserializeAspect = reader.ReadBoolean();
                }

                if (deserializeAspect)
                {
                    this.OnDeserializeAspect(reader, isInitialState);
                }
            }
            catch(SystemException e)
            {
                // System exceptions from deserialization are logged with the object name and
                // aspect type and are not rethrown.
                Debug.LogError($"ALARM ALARM ALARM!!! НЕВЕРОЯТНО ВАЖНАЯ ОШИБКА!!! Ошибка десериализации на объекте {this.gameObject.name}, внутри аспекта {GetType()}\n" + e);
            }
        }

        protected virtual void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {

        }

        /// <summary>
        /// A command's start, as the weaver code of the aspects' commands writes it: a zero length placeholder, the
        /// Command message type (5), the command hash and the net id.
        /// </summary>
        protected NetworkWriter StartCommand(int commandHash)
        {
            var writer = new NetworkWriter();
            writer.Write((short) 0);
            writer.Write((short) 5);
            writer.WritePackedUInt32((uint) commandHash);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            return writer;
        }

        public abstract void Release();
    }

}
