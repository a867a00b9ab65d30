/*
 * Holds a serialized array of prefab GameObjects as a config asset that can be created from the
 * editor's asset menu, built on UnionConfig.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Visual
{
    [Serializable]
    [CreateAssetMenu(fileName = "SceneVisualContainerConfig", menuName = "Configs/SceneVisualContainerConfig")]
    [Core.GameLogic.Aspects.SerializeConfigInfo(Info: " Конфиг, с префабами визуалов привязаннх к сценам")]
    public class SceneVisualContainerConfig : UnionConfig
    {
        [SerializeField]
        public GameObject[] Prefabs;
    }
    
}
