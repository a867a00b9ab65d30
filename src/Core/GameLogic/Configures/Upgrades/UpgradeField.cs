/*
 * Binds one upgrade entry to a reflected field and its list of level data. The entry is keyed by
 * an Id taken from that field's complex value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Core.GameLogic.Configures.Upgrades
{
    [System.Serializable]
    public class UpgradeField
    {
        public int Id;

        public Type UpgradeFieldType;

        private FieldInfo fieldInfo;
        public FieldInfo FieldInfo => fieldInfo;
        
        public List<UpgradeLevels> UpgradeLevels = new List<UpgradeLevels>();
        
        public UpgradeField(Type newType, int newId)
        {
            UpgradeFieldType = newType;

            // An Id of 0 counts as unset and is replaced with a random int.
            Id = newId != 0 ? newId : UnityEngine.Random.Range(int.MinValue, int.MaxValue);
        }

        public void SetType(FieldInfo newFieldInfo, int id)
        {
            // Rebinding to the same field keeps the current Id.
            if (fieldInfo != newFieldInfo)
            {
                fieldInfo = newFieldInfo;
                UpgradeFieldType = newFieldInfo.FieldType;
                Id = id == 0 ? UnityEngine.Random.Range(int.MinValue, int.MaxValue) : id;
            }
        }
        
        public void AddUpgradeLevel()
        {
            UpgradeLevels.Add(new UpgradeLevels());
        }
    }
}
