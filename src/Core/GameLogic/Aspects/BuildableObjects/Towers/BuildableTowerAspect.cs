/*
 * Client-side state of a tower being built: network deserialization fills the creation times and
 * the fully-created flag, and the IsFullyCreated setter turns each flag change into the matching
 * callback. Setting true raises OnFullyCreated and plays the configured finish clip if there is
 * one; setting false raises OnBeginCreation. OnSerialize adds nothing to the base result.
 */
using System;
using UnityEngine;
using Core.Aspects.Configs.CaptureConfigs.Towers;
using Core.GameLogic.Data;
using Core.GameLogic.GameObjects;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects.BuildableObjects.Towers {
    [NetworkAspectProcessor(GameObjects.GameObjectType.Tower)]
    public class BuildableTowerAspect : BaseNetworkAspect, IBuildableObjectAspect, IAspect, IReleasable {
        private bool isFullyCreated;
        private const byte stateBit = 2;
        private byte networkMask;

        public float CreatablePercent {
            get;
            private set;
        }

        public Action OnBeginCreation {
            get;
            set;
        }

        public Action OnFullyCreated {
            get;
            set;
        }

        public float CreationTime {
            get;
            private set;
        }

        private BuildableTowerAspectConfig Config {
            get {
                return GetConfig<BuildableTowerAspectConfig>();
            }
        }

        public short OwnerUniqueId {
            get;
            private set;
        }

        public string ObjectType {
            get;
            private set;
        }

        public float TotalCreationTime {
            get;
            private set;
        }

        /// <summary>
        /// Callbacks fire on every set, even when the value does not change, because the setter
        /// never compares old and new values.
        /// </summary>
        public bool IsFullyCreated {
            get {
                return isFullyCreated;
            }
            private set {
                isFullyCreated = value;
                if(isFullyCreated) {
                    OnFullyCreated?.Invoke();
                    if(Config.FinishBuildClip != null) {
                        SharedSingletons.Game.Factories.SoundFactory.PlayOneShot(Config.FinishBuildClip, gameObject, 1f, "_default");
                        return;
                    }
                } else {
                    OnBeginCreation?.Invoke();
                }
            }
        }

        public override void StartAspect() {
        }

        /// <summary>
        /// Field order differs between messages: the initial state reads creation time, total time,
        /// then the flag; an update reads a mask and, when IsBitSerialized passes for 2 (the value
        /// of stateBit), the flag and then a time. That time is applied only while the tower is
        /// still unfinished.
        /// </summary>
        protected override void OnDeserializeAspect(NetworkReader networkReader, bool isInitialState) {
            if(isInitialState) {
                CreationTime = networkReader.ReadSingle();
                TotalCreationTime = networkReader.ReadSingle();
                IsFullyCreated = networkReader.ReadBoolean();
                return;
            }
            byte mask = networkReader.ReadByte();
            if(IsBitSerialized(2, mask)) {
                bool fullyCreated = networkReader.ReadBoolean();
                float creationTime = networkReader.ReadSingle();
                if(!fullyCreated) {
                    CreationTime = creationTime;
                }
                IsFullyCreated = fullyCreated;
            }
        }

        public override void Release() {
        }

        private void UNetVersion() {
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
            bool result = default(bool);
            bool result2 = base.OnSerialize(writer, forceAll);
            return result || result2;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState) {
            base.OnDeserialize(reader, initialState);
        }
    }
}
