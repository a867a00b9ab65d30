/*
 * Links a ScriptableObject to upgrade data. It reflects over the object's public fields whose type
 * is an IComplexData and lets each UpgradeField point at one of them. The field list is built
 * lazily. Each UpgradeField is matched to a field through the Id stored in that field's
 * ComplexFloatData or ComplexBoolData value. Index-based calls such as ChangeUpgradableFields,
 * UpdateFieldIndex and GetTypesNames all share the order of that list.
 */
using System.Collections.Generic;
using System.Linq;
using Core.ComplexValue;
using System.Reflection;
using UnityEngine;

namespace Core.GameLogic.Configures.Upgrades
{
    [System.Serializable]
    public class UpgradeElement
    {
        public ScriptableObject BaseScriptableObject;

        public List<ScriptableObject> Upgrades = new List<ScriptableObject>();

        public List<UpgradeField> UpgradesFields = new List<UpgradeField>();

        private List<FieldInfo> elementFields;
        
        /// <summary>
        /// The base object also becomes the first entry of Upgrades.
        /// </summary>
        public UpgradeElement(ScriptableObject scriptableObject)
        {
            BaseScriptableObject = scriptableObject;
            SetTypeFields();
            AddScriptableObject(scriptableObject);
        }
        
        /// <summary>
        /// When FieldInfo is null, finds the field whose value has the same Id and binds it,
        /// falling back to field 0 if none matches. The UpgradeField constructor never sets
        /// FieldInfo, so a new entry always takes this path. Returns the field's position in
        /// ElementFields. Example: if the second reflected field holds Id 57 and the entry's Id is
        /// 57, it binds that field and returns 1.
        /// </summary>
        public int UpdateFieldIndex(int index)
        {
            if (UpgradesFields[index].FieldInfo == null)
            {
                int fieldIndex = -1;
                int targetId = -1;
                for (int i = 0; i < ElementFields.Count; i++)
                {
                    targetId = GetFieldIdentificator(i);
                    if (targetId == UpgradesFields[index].Id)
                    {
                        fieldIndex = i;
                        break;
                    }
                }

                if (fieldIndex == -1)
                {
                    fieldIndex = 0;
                    targetId = GetFieldIdentificator(fieldIndex);
                }
                UpgradesFields[index].SetType(ElementFields[fieldIndex], targetId);
            }

            return ElementFields.IndexOf(UpgradesFields[index].FieldInfo);
        }

        /// <summary>
        /// Reads the Id from the value this field holds on BaseScriptableObject. Only exact
        /// ComplexFloatData and ComplexBoolData field types are recognised; any other type logs an
        /// error and yields -1.
        /// </summary>
        private int GetFieldIdentificator(int fieldIndex)
        {
            if (ElementFields[fieldIndex].FieldType.Equals(typeof(ComplexFloatData)))
            {
                return (ElementFields[fieldIndex].GetValue(BaseScriptableObject) as ComplexFloatData).Id;
            }

            if (ElementFields[fieldIndex].FieldType.Equals(typeof(ComplexBoolData)))
            {
                return (ElementFields[fieldIndex].GetValue(BaseScriptableObject) as ComplexBoolData).Id;
            }

            Debug.LogError("PetuX modificator Not Found exception");
            return -1;
        }

        private List<FieldInfo> ElementFields
        { 
            get
            {
                // The list is rebuilt when empty too, so an object without complex fields is
                // reflected again on every access.
                if (elementFields == null || elementFields.Count <= 0)
                {
                    SetTypeFields();
                }
                return elementFields;
            }
            set => elementFields = value;
        }

        /// <summary>
        /// Returns false and leaves the list unchanged when the object is already present.
        /// </summary>
        public bool AddScriptableObject(ScriptableObject scriptableObject)
        {
            if (Upgrades.Contains(scriptableObject))
            {
                return false;
            }
            
            Upgrades.Add(scriptableObject);
            return true;
        }

        public void AddUpgradableField()
        {
            // Needs at least one reflected field, which IsHasUpgradeFields reports. The new entry
            // starts on field 0 and gets its FieldInfo later through UpdateFieldIndex.
            UpgradeField field = new UpgradeField(ElementFields[0].FieldType, GetFieldIdentificator(0));

            UpgradesFields.Add(field);
        }

        public void ChangeUpgradableFields(int elementId, int index)
        {
            UpgradesFields[elementId].SetType(ElementFields[index], GetFieldIdentificator(index));
        }

        public bool IsFullFilledWithFields()
        {
            return ElementFields.Count <= UpgradesFields.Count;
        }

        public bool IsHasUpgradeFields()
        {
            return ElementFields.Count > 0;
        }

        private void SetTypeFields()
        {
            FieldInfo[] fieldInfos = BaseScriptableObject.GetType().GetFields();
            elementFields = new List<FieldInfo>();

            foreach (var field in fieldInfos)
            {
                if (typeof(IComplexData).IsAssignableFrom(field.FieldType))
                {
                    elementFields.Add(field);
                }
            }
        }

        public string[] GetTypesNames()
        {
            string[] typesNames = new string[ElementFields.Count];

            for (int i = 0; i < ElementFields.Count; i++)
            {
                typesNames[i] = ElementFields[i].Name;
            }

            return typesNames;
        }
    }
}
