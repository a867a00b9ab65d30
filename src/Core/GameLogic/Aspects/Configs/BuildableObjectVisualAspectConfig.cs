/*
 * Editor-created config for a buildable object's visual aspect: prefabs to instantiate, a shell
 * object, a vertical offset, a build sound with its mixer group, and the scale to grow from and
 * to.
 */
using Core.Configs;
using Core.GameLogic.GameObjects;
using System;
using Core.Visual.Particles;
using UnityEngine;
using UnityEngine.Audio;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "BuildableObjectVisualAspect",
        menuName = "Configs/AspectConfigs/VisualAspectConfigs/BuildableObjectVisualAspect", order = 5)]
    public class BuildableObjectVisualAspectConfig : BaseVisualAspectConfig<IVisualAspect, BuildableObjectVisualAspect>
    {
        public GameObject[] ObjectsForInstantiate;
        public GameObject ShellObject;
        public float YOffset;
        public AudioClip BuildSource;
        public AudioMixerGroup MixerGroup;
        public Vector3 StartScale;
        public Vector3 FinishScale;
        
        /// <summary>
        /// Defaults are an offset of 3.15 and a scale growing from zero to one; values saved in an
        /// asset replace them when Unity deserializes it.
        /// </summary>
        public BuildableObjectVisualAspectConfig()
        {
            YOffset = 3.15f;
            StartScale = Vector3.zero;
            FinishScale = Vector3.one;
        }
    }
}
