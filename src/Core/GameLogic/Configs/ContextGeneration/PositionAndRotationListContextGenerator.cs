/*
 * Gathers named vectors from two serialized lists into one dictionary, positions first and
 * rotations second. Container supplies each entry's key.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Configs.ContextGeneration
{
    [Serializable]
    [CreateAssetMenu(fileName = "PositionAndRotationListContextGenerator", menuName = "Configs/ContextGenerators/PositionAndRotationListContextGenerator")]
    public class PositionAndRotationListContextGenerator : ContextGenerator
    {
        [SerializeField]
        private List<Container> positions = new List<Container>();
        [SerializeField]
        private List<Container> rotations = new List<Container>();
        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            var dictionary = new Dictionary<string, object>();
            foreach (var pos in positions)
            {
                // Dictionary.Add throws on a null Name and on a repeated name, including a name
                // that appears in both lists.
                dictionary.Add(pos.Name, pos.Vector);
            }

            foreach (var rot in rotations)
            {
                dictionary.Add(rot.Name, rot.Vector);
            }
            return dictionary;
        }
    }
    [Serializable]
    public partial class Container
    {
        /// <summary>
        /// Key under which this entry's Vector is stored in the generated context.
        /// </summary>
        public string Name;
    }
}
