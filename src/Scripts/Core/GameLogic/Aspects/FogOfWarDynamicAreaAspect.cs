/*
 * Applies, on the receiving side, which fog-of-war dynamic areas of an object are switched on,
 * using the global fog controller. On the first read, the config's area list seeds a dictionary of
 * area to active flag. A full update then carries a count and one bool per area, applied in
 * dictionary order. If the fog controller does not exist yet, the states are queued and Update
 * replays them once it appears. Releasing the aspect, or a set clear bit, removes every known area
 * from the controller and empties the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.FogOfWar;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;
using Debug = Core.Debug;
using Vector3 = UnityEngine.Vector3;

namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(new[]
        {GameObjectType.Unit, GameObjectType.SceneObject, GameObjectType.Tower})]
    public class FogOfWarDynamicAreaAspect : BaseNetworkAspect, IFogOfWarDynamicAreaAspect
    {
        private FogOfWarDynamicAreaAspectConfig Config => GetConfig<FogOfWarDynamicAreaAspectConfig>();

        // Each incoming bool is paired with an entry by its position in this dictionary, so the
        // entry order decides which area it sets.
        private Dictionary<IFogOfWarDynamicArea, bool> areasStates = new Dictionary<IFogOfWarDynamicArea, bool>();

        protected List<AreqQuery> areasQuery = new List<AreqQuery>();

        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
            {
                ReadAndSetCapturableTeamPoints(reader);
                return;
            }

            // Bit 1 means a full area list follows and bit 2 means all areas are cleared. With
            // both set (mask 3), the list is read and applied first and then everything is
            // removed.
            var mask = reader.ReadByte();

            if (IsBitSerialized(allAreasBit, mask))
            {
                ReadAndSetCapturableTeamPoints(reader);
            }

            if (IsBitSerialized(clearAreasBit, mask))
            {
                DeactivateAllAreas();
            }
        }

        private void ReadAndSetCapturableTeamPoints(NetworkReader reader)
        {
            // Seeded only while empty, so after ClearDynamicsAreas empties it, the next full read
            // seeds it again from config.
            if (areasStates.Count == 0)
            {
                foreach (var areaStatus in Config.DynamicAreas)
                {
                    areasStates.Add(areaStatus.DynamicArea, areaStatus.IsActive);
                }
            }

            var numAreas = reader.ReadInt32();

            // On a count mismatch the bools are still consumed to keep the reader aligned, but no
            // state is applied. For example, with 3 known areas and 4 sent, 4 bools are read and
            // discarded.
            if (numAreas != areasStates.Count)
            {
                Debug.LogError("Wtf! Areas count doesn't equals!!!");
                
                for (var i = 0; i < numAreas; i++)
                {
                    reader.ReadBoolean();
                }

                return;
            }

            for (var i = 0; i < areasStates.Count; i++)
            {
                // ElementAt enumerates the dictionary again to reach index i.
                var area = areasStates.ElementAt(i).Key;
                areasStates[area] = reader.ReadBoolean();
               
                if (FogOfWarManager.FogController == null)
                {
                    UnityEngine.Debug.Log("Fog controller are null! Research this!!!");
                        
                    // Queued with its target state so Update can apply it once a controller
                    // exists.
                    areasQuery.Add(new AreqQuery
                    {
                        Area = area,
                        state = areasStates[area]
                    });
                    
                    continue;
                }

                if (areasStates[area])
                {
                    FogOfWarManager.FogController.AddFogOfWarDynamicArea(area);
                }
                else
                {
                    FogOfWarManager.FogController.RemoveFogOfWarDynamicArea(area);
                }
            }
        }

        protected struct AreqQuery
        {
            public IFogOfWarDynamicArea Area;
            public bool state;
        }
        
        protected void Update()
        {
            // Waits until something is queued and a controller exists to apply it to.
            if(areasQuery.Count <= 0 ||FogOfWarManager.FogController == null)
            {
                return;
            }
            
            foreach (AreqQuery areqQuery in areasQuery)
            {
                if(areqQuery.state)
                {
                    FogOfWarManager.FogController.AddFogOfWarDynamicArea(areqQuery.Area);
                }
                else
                {
                    FogOfWarManager.FogController.RemoveFogOfWarDynamicArea(areqQuery.Area);
                }
            }
            
            // Cleared after replay so each queued change is applied once.
            areasQuery.Clear();
        }

        public override void Release()
        {
            ClearDynamicsAreas();
        }

        public void DeactivateAllAreas()
        {
            ClearDynamicsAreas();
        }

        private void ClearDynamicsAreas()
        {
            // Without a controller nothing is removed and areasStates is kept as it is.
            if (FogOfWarManager.FogController == null)
            {
                Debug.LogError("Fog of war controller are null!!!");
                return;
            }

            foreach (var area in areasStates.Keys)
            {
                FogOfWarManager.FogController.RemoveFogOfWarDynamicArea(area);
            }

            // Emptying the dictionary makes the next full read seed it again from config.
            areasStates.Clear();
        }

        private byte networkMask;

        private const byte allAreasBit = 1;
        private const byte clearAreasBit = 2;
    }
}
