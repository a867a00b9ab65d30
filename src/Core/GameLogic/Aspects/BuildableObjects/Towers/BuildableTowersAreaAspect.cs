/*
 * Divides a buildable area's collider bounds into a grid of tower nodes and keeps the list of
 * occupied node indexes in step with the server. StartAspect derives the cell size from config,
 * takes the collider and builds the grid, so it must run before any node lookup. Node lookups turn
 * a world point into a cell and then an index of column times heightCount plus row. The occupied
 * list is filled from network state and changed by two client RPCs, and UpdateMeshColor tints the
 * area's renderer by team.
 */
using Core.Aspects.Configs.CaptureConfigs.Towers;
using Core.GameLogic.Behaviours;
using Core.GameLogic.Data;
using Core.GameLogic.GameObjects;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects.BuildableObjects.Towers {
    [NetworkAspectProcessor(GameObjects.GameObjectType.SceneObject)]
    public partial class BuildableTowersAreaAspect : BaseNetworkAspect, IBuildableAreaAspect, IAspect, IReleasable {
        /// <summary>
        /// Cached lazily by AreaRendrer.
        /// </summary>
        private Renderer areaRenderer;
        /// <summary>
        /// World size of one cell along x and z, held in x and y.
        /// </summary>
        private Vector2 cellSize;
        /// <summary>
        /// One node per grid cell, existing or not, so a node's index always equals its slot here.
        /// </summary>
        private TowerNode[] towerNodes;
        /// <summary>
        /// Shared with callers through OccupiedNodesIndexes; additions skip duplicates.
        /// </summary>
        private List<int> occupiedNodesIndexes = new List<int>();
        /// <summary>
        /// Cell counts along x and z, set by GenerateTowerNodes.
        /// </summary>
        private int widthCount;
        private int heightCount;
        private ITeamAspect teamAspect;
        private const byte occupiedNodesBit = 1;
        private byte networkMask;
        private static int kRpcRpcAddOccupiedNode;
        private static int kRpcRpcRemoveOccupiedNode;

        /// <summary>
        /// Looks the renderer up once and logs an error if the object has none; a null result is
        /// not cached, so the lookup repeats.
        /// </summary>
        public Renderer AreaRendrer {
            get {
                if(areaRenderer != null) {
                    return areaRenderer;
                }
                areaRenderer = GetComponent<Renderer>();
                if(areaRenderer == null) {
                    Debug.LogError("Area renderer for creatable aspect is null!!!");
                }
                return areaRenderer;
            }
        }

        private BuildableTowersAreaAspectConfig Config {
            get {
                return GetConfig<BuildableTowersAreaAspectConfig>();
            }
        }

        public Collider AreaCollider {
            get;
            private set;
        }

        public IBuildableNode[] Nodes {
            get {
                // Returns the internal array itself, not a copy.
                IBuildableNode[] array = towerNodes;
                return array;
            }
        }

        public ITeamAspect TeamAspect {
            get {
                // Fetched from the owner on first use and cached.
                return teamAspect ?? (teamAspect = Owner.GetActiveAspect<ITeamAspect>());
            }
        }

        /// <summary>
        /// Assigned from outside; BuildableAreasController sets it to the area's position in its
        /// list.
        /// </summary>
        public int Index {
            get;
            set;
        }

        public List<int> OccupiedNodesIndexes {
            get {
                // The live list, so changes by callers change this area's state.
                return occupiedNodesIndexes;
            }
        }

        /// <summary>
        /// Example: bounds 10 wide and 6 deep with 2 by 2 cells give widthCount 5, heightCount 3
        /// and 15 nodes; cell i 1, j 2 has its centre at min plus (3, 0, 5) and index 1*3+2 = 5.
        /// Each centre is tested by a ray from half RayLenght above the bounds minimum, pointing
        /// down, against this collider only: a hit marks the node as existing and takes the surface
        /// height, a miss leaves it at the bounds' lower y with IsExists false.
        /// </summary>
        private void GenerateTowerNodes() {
            startBoundsPoint = AreaCollider.bounds.min;
            endBoundsPoint = AreaCollider.bounds.max;
            float areaWidth = endBoundsPoint.x - startBoundsPoint.x;
            float areaDepth = endBoundsPoint.z - startBoundsPoint.z;
            widthCount = Mathf.CeilToInt(areaWidth / cellSize.x);
            heightCount = Mathf.CeilToInt(areaDepth / cellSize.y);
            towerNodes = new TowerNode[widthCount * heightCount];
            for(int i = 0; i < widthCount; i++) {
                for(int j = 0; j < heightCount; j++) {
                    TowerNode towerNode = new TowerNode();
                    bool isExist = false;
                    Vector3 nodePosition = startBoundsPoint + new Vector3(i * cellSize.x + cellSize.x * 0.5f, 0f, j * cellSize.y + cellSize.y * 0.5f);
                    int nodeIndex = i * heightCount + j;
                    Ray ray = new Ray(nodePosition + Vector3.up * (Config.RayLenght * 0.5f), -Vector3.up);
                    RaycastHit hitInfo;
                    if(AreaCollider.Raycast(ray, out hitInfo, Config.RayLenght)) {
                        isExist = true;
                        nodePosition.y = hitInfo.point.y;
                    }
                    towerNode.Initialize(isExist, nodePosition, nodeIndex, this);
                    towerNodes[nodeIndex] = towerNode;
                }
            }
        }

        /// <summary>
        /// Order matters: the collider must be set before GenerateTowerNodes reads its bounds.
        /// </summary>
        public override void StartAspect() {
            cellSize = Config.CellSize * Config.CellSizeMofificator;
            AreaCollider = ((IMonoBehaviour)Owner).gameObject.GetComponent<Collider>();
            GenerateTowerNodes();
        }

        public override void Release() {
        }

        /// <summary>
        /// Truncates the offset to a cell: a point at (3.1, y, 5.4) from the bounds minimum with 2
        /// by 2 cells and heightCount 3 gives cell 1, 2 and index 5. Only the upper end of the
        /// array is checked.
        /// </summary>
        public IBuildableNode GetNodeByIntersection(Vector3 intersectionPosition) {
            float offsetX = intersectionPosition.x - startBoundsPoint.x;
            float offsetZ = intersectionPosition.z - startBoundsPoint.z;
            int cellX = (int)(offsetX / cellSize.x);
            int cellZ = (int)(offsetZ / cellSize.y);
            int nodeIndex = cellX * heightCount + cellZ;
            if(nodeIndex >= towerNodes.Length) {
                return null;
            }
            return towerNodes[nodeIndex];
        }

        /// <summary>
        /// Collects existing nodes in a window of 2*xCells+1 by 2*yCells+1 cells around the point's
        /// cell. A start below zero is clamped to 0 while the window keeps its size, so near the
        /// edge it shifts inward: cellX 1 with xCells 2 scans columns 0 to 4. Cells past widthCount
        /// or heightCount are skipped.
        /// </summary>
        public List<int> GetNodesList(Vector3 intersectionPosition, int xCells, int yCells) {
            List<int> list = new List<int>();
            float offsetX = intersectionPosition.x - startBoundsPoint.x;
            float offsetZ = intersectionPosition.z - startBoundsPoint.z;
            int cellX = (int)(offsetX / cellSize.x);
            int cellZ = (int)(offsetZ / cellSize.y);
            int startX = cellX - xCells;
            if(startX < 0) {
                startX = 0;
            }
            int startZ = cellZ - yCells;
            if(startZ < 0) {
                startZ = 0;
            }
            for(int i = startX; i < startX + (xCells * 2 + 1); i++) {
                if(i >= widthCount) {
                    continue;
                }
                for(int j = startZ; j < startZ + (yCells * 2 + 1); j++) {
                    if(j >= heightCount) {
                        continue;
                    }
                    int nodeIndex = i * heightCount + j;
                    if(nodeIndex < towerNodes.Length && towerNodes[nodeIndex].IsExists) {
                        list.Add(towerNodes[nodeIndex].Index);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Checks range, occupancy, existence and alliance in that order, logging an error and
        /// returning false at the first that fails. Uses IsAlly, whereas the controller's check
        /// needs the local user's exact team.
        /// </summary>
        public bool IsAblePlaceOnNode(int nodeIndex, Team placerTeam) {
            if(Nodes.Length <= nodeIndex) {
                Debug.LogError("Trying set tower on not existing node!!!");
                return false;
            }
            if(OccupiedNodesIndexes.Contains(nodeIndex)) {
                Debug.LogError("This node is already occupied with another tower!!!");
                return false;
            }
            if(!Nodes[nodeIndex].IsExists) {
                Debug.LogError("Trying set tower on not existing place!!!");
                return false;
            }
            if(!TeamAspect.IsAlly(placerTeam)) {
                Debug.LogError("Trying set tower on not ally place!!!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The initial state replaces the list with a byte count of ints; an update reads a mask
        /// and, when IsBitSerialized passes for 1, appends a counted batch without clearing, so
        /// this path never removes nodes. A byte count caps each batch at 255 indexes.
        /// </summary>
        protected override void OnDeserializeAspect(NetworkReader networkReader, bool isInitialState) {
            if(isInitialState) {
                OccupiedNodesIndexes.Clear();
                byte initialCount = networkReader.ReadByte();
                for(int j = 0; j < initialCount; j++) {
                    AddOccupiedNode(networkReader.ReadInt32());
                }
            } else {
                byte mask = networkReader.ReadByte();
                if(IsBitSerialized(1, mask)) {
                    byte count = networkReader.ReadByte();
                    for(int i = 0; i < count; i++) {
                        AddOccupiedNode(networkReader.ReadInt32());
                    }
                }
            }
        }

        /// <summary>
        /// Visible areas get alpha 0.5: white for a neutral or zero team, green when drawableTeam
        /// matches the area's team, red otherwise. Hiding just disables the renderer.
        /// </summary>
        public void UpdateMeshColor(Team drawableTeam, bool isVisible) {
            float alpha = 0f;
            if(isVisible) {
                alpha = 0.5f;
            }
            Color color = new Color(1f, 0f, 0f, alpha);
            if(TeamAspect.Team == Team.Neutral || TeamAspect.Team == 0) {
                color = new Color(1f, 1f, 1f, alpha);
            } else if(drawableTeam.Equals(TeamAspect.Team)) {
                color = new Color(0f, 1f, 0f, alpha);
            }
            if(isVisible) {
                AreaRendrer.enabled = true;
                AreaRendrer.material.color = color;
                return;
            }
            AreaRendrer.enabled = false;
        }

        /// <summary>
        /// Ignores indexes already in the list.
        /// </summary>
        public void AddOccupiedNode(int nodeIndex) {
            if(!OccupiedNodesIndexes.Contains(nodeIndex)) {
                OccupiedNodesIndexes.Add(nodeIndex);
            }
        }

        [ClientRpc(channel = 2)]
        public void RpcAddOccupiedNode(int nodeIndex) {
            AddOccupiedNode(nodeIndex);
        }

        /// <summary>
        /// Does nothing for an index not in the list.
        /// </summary>
        public void RemoveOccupiedNode(int nodeIndex) {
            if(OccupiedNodesIndexes.Contains(nodeIndex)) {
                OccupiedNodesIndexes.Remove(nodeIndex);
            }
        }

        [ClientRpc(channel = 2)]
        public void RpcRemoveOccupiedNode(int nodeIndex) {
            RemoveOccupiedNode(nodeIndex);
        }

        private void UNetVersion() {
        }

        /// <summary>
        /// Client-side handler registered in the static constructor; reads the index as a packed
        /// unsigned value and casts it back to int, and only logs an error when no client is
        /// active.
        /// </summary>
        protected static void InvokeRpcRpcAddOccupiedNode(NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader) {
            if(!NetworkClient.active) {
                UnityEngine.Debug.LogError("RPC RpcAddOccupiedNode called on server.");
            } else {
                ((BuildableTowersAreaAspect)obj).RpcAddOccupiedNode((int)reader.ReadPackedUInt32());
            }
        }

        protected static void InvokeRpcRpcRemoveOccupiedNode(NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader) {
            if(!NetworkClient.active) {
                UnityEngine.Debug.LogError("RPC RpcRemoveOccupiedNode called on server.");
            } else {
                ((BuildableTowersAreaAspect)obj).RpcRemoveOccupiedNode((int)reader.ReadPackedUInt32());
            }
        }

        /// <summary>
        /// Server only: builds an RPC message with the registered id, this object's netId and the
        /// packed node index, and sends it on channel 2, matching the ClientRpc attribute.
        /// </summary>
        public void CallRpcAddOccupiedNode(int nodeIndex) {
            if(!NetworkServer.active) {
                UnityEngine.Debug.LogError("RPC Function RpcAddOccupiedNode called on client.");
                return;
            }
            UnityEngine.Networking.NetworkWriter networkWriter = new UnityEngine.Networking.NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((ushort)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcAddOccupiedNode);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)nodeIndex);
            SendRPCInternal(networkWriter, 2, "RpcAddOccupiedNode");
        }

        /// <summary>
        /// Same message layout as CallRpcAddOccupiedNode, with the remove id.
        /// </summary>
        public void CallRpcRemoveOccupiedNode(int nodeIndex) {
            if(!NetworkServer.active) {
                UnityEngine.Debug.LogError("RPC Function RpcRemoveOccupiedNode called on client.");
                return;
            }
            UnityEngine.Networking.NetworkWriter networkWriter = new UnityEngine.Networking.NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((ushort)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcRemoveOccupiedNode);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)nodeIndex);
            SendRPCInternal(networkWriter, 2, "RpcRemoveOccupiedNode");
        }

        /// <summary>
        /// Registers each RPC handler under its id when the type is first used; sender and receiver
        /// must use the same ids.
        /// </summary>
        static BuildableTowersAreaAspect() {
            BuildableTowersAreaAspect.kRpcRpcAddOccupiedNode = 158151924;
            NetworkBehaviour.RegisterRpcDelegate(typeof(BuildableTowersAreaAspect), BuildableTowersAreaAspect.kRpcRpcAddOccupiedNode, BuildableTowersAreaAspect.InvokeRpcRpcAddOccupiedNode);
            BuildableTowersAreaAspect.kRpcRpcRemoveOccupiedNode = 1547237265;
            NetworkBehaviour.RegisterRpcDelegate(typeof(BuildableTowersAreaAspect), BuildableTowersAreaAspect.kRpcRpcRemoveOccupiedNode, BuildableTowersAreaAspect.InvokeRpcRpcRemoveOccupiedNode);
            UnityEngine.Networking.NetworkCRC.RegisterBehaviour("BuildableTowersAreaAspect", 0);
        }

        /// <summary>
        /// Adds no fields of its own; the result is the base call's.
        /// </summary>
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
