/*
 * Defines a game object asset whose aspect lists can inherit from a parent asset through
 * BaseObjectConfig. GetAspects, GetClientAspects and GetServerAspects each take the parent's
 * merged list of the same kind, and CombineAspects then overlays this asset's array on it, so
 * merging runs from the root of the chain down to this asset.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Factories;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using Core.Groups;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "GameObject", menuName = "Configs/GameObject/GameObject", order = 0)]
    [System.Serializable]
    public class GameObjectConfig : UnionConfig, IHasInstanceID, IPlayfabIdConfig
    {
        /// <summary>
        /// This is the parent config, and null ends the chain. Each Get*Aspects call recurses
        /// through it, so the chain must not loop back on itself.
        /// </summary>
        [SerializeField]
        public GameObjectConfig BaseObjectConfig;

        [SerializeField]
        public ObjectOverrideInfo ObjectOverriders;

        [SerializeField]
        public GameObjectType GameObjectType;

        [SerializeField]
        public CacheObjectReceiveType CacheObjectReceiveType;

        [SerializeField]
        public float Radius;

        /// <summary>
        /// FormerlySerializedAs lets assets saved under either older field name still load into
        /// playFabId.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("uniqueId")]
        [FormerlySerializedAs("UniqueId")]
        public string playFabId;

        [SerializeField]
        private ObjectGroupsConfig GroupConfig;

        [SerializeField]
        protected AspectsConfigContainer[] AspectsConfigs;
        [SerializeField]
        protected AspectsConfigContainer[] ClientAspectsConfigs;
        [SerializeField]
        protected AspectsConfigContainer[] ServerAspectsConfigs;

        public ObjectGroupsConfig GetGroupConfig => GroupConfig;

        public ObjectGroupsConfig SetGroupConfig
        {
            set => GroupConfig = value;
        }

        /// <summary>
        /// When playFabId is null or empty, the id falls back to the asset name.
        /// </summary>
        public string UniqueId => string.IsNullOrEmpty(playFabId) ? name : playFabId;
        public string PlayFabId => playFabId;

        /// <summary>
        /// Explicit interface implementation that returns the UnityEngine.Object instance id of
        /// this asset.
        /// </summary>
        int IHasInstanceID.GetInstanceID()
        {
            return base.GetInstanceID();
        }

        /// <summary>
        /// Matches the runtime type exactly, so subclasses of TType are skipped. Only this asset's
        /// AspectsConfigs are read, and the parent, client and server arrays are ignored.
        /// </summary>
        public List<TType> GetAspectConfigsByType<TType>() where TType : AspectConfig
        {
            var resultConfigs = AspectsConfigs
                .Where(e => e.AspectConfig.GetType().Equals(typeof(TType)));
            
            List<TType> result = new List<TType>();
            
            foreach (var config in resultConfigs)
            {
                result.Add(config.AspectConfig as TType);
            }

            return result;
        }

        public List<AspectsConfigContainer> GetAspects()
        {
            return CombineAspects(this.BaseObjectConfig?.GetAspects(), AspectsConfigs);
        }

        public List<AspectsConfigContainer> GetClientAspects()
        {
            return CombineAspects(this.BaseObjectConfig?.GetClientAspects(), ClientAspectsConfigs);
        }

        public List<AspectsConfigContainer> GetServerAspects()
        {
            return CombineAspects(this.BaseObjectConfig?.GetServerAspects(), ServerAspectsConfigs);
        }
        
        /// <summary>
        /// Overlays myAspects on the parent's list and returns that list. Every element added comes
        /// from Clone, so the in-place edits below act on Clone results. Example: the parent gives
        /// a started mover A; this asset has a started mover B with the same ObjectInterfaceType
        /// but a different ObjectType; A is switched off and B is appended.
        /// </summary>
        private List<AspectsConfigContainer> CombineAspects(List<AspectsConfigContainer> previusAspects, AspectsConfigContainer[] myAspects)
        {
            // With no parent, the result is simply clones of this asset's containers.
            if (previusAspects == null)
            {
                var list = new List<AspectsConfigContainer>();
                foreach (var container in myAspects)
                {
                    list.Add(container.Clone());
                }
                return list;
            }
            // With an empty parent list, the clones are appended without any override checks.
            if (previusAspects.Count <= 0)
            {
                if (myAspects.Length != 0)
                {
                    foreach (var container in myAspects)
                    {
                        previusAspects.Add(container.Clone());
                    }
                }
                return previusAspects;
            }
                
            foreach (var myContainer in myAspects)
            {
                if (myContainer == null)
                {
                    continue;
                }
                
                // A started container takes over its interface by switching off every started
                // parent entry that has the same ObjectInterfaceType.
                if (myContainer.IsStarted)
                {
                    foreach (var previusContainer in previusAspects)
                    {
                        if(previusContainer == null)
                        {
                            continue;
                        }
                        if(previusContainer.IsStarted == false)
                        {
                            continue;
                        }

                        if (previusContainer.AspectConfig.ObjectInterfaceType == myContainer.AspectConfig.ObjectInterfaceType)
                        {
                            previusContainer.IsStarted = false;
                        }
                    }
                }
                    
                // If a parent entry has the same ObjectType, this is an override. The first match
                // takes this config and its started flag in place and keeps its position; with no
                // match, a clone is appended.
                var needAdd = true;
                foreach (var previusContainer in previusAspects)
                {
                    if(previusContainer == null)
                    {
                        continue;
                    }

                    if (previusContainer.AspectConfig.ObjectType != myContainer.AspectConfig.ObjectType)
                    {
                        continue;
                    }

                    needAdd = false;
                    previusContainer.AspectConfig = myContainer.AspectConfig;
                    previusContainer.IsStarted = myContainer.IsStarted;
                    break;
                }

                if (needAdd)
                {
                    previusAspects.Add(myContainer.Clone());
                }
            }
            return previusAspects;
        }
    }
}
