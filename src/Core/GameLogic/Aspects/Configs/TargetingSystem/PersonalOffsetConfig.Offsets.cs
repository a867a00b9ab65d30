using UnityEngine;

namespace Core.GameLogic.Aspects.Configs.TargetingSystem
{
    public partial class PersonalOffsetConfig
    {
        /// <summary>
        /// The offset of any object that no entry of ObjectOffsets lists.
        /// </summary>
        public Vector3 DefaultOffset;
        public ObjectOffset[] ObjectOffsets = new ObjectOffset[0];

        /// <summary>
        /// One offset shared by the listed object configs.
        /// </summary>
        [System.Serializable]
        public class ObjectOffset
        {
            public GameObjectConfig[] ObjectConfigs;
            public Vector3 Offset;
        }
    }
}
