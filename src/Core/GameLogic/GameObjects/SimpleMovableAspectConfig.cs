/*
 * Asset config for SimpleMovableAspect holding a speed, a collider radius, gravity and lerp
 * factors, a hide flag and rotation settings, editable from the Configs asset menu.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.Movable;
using System;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [CreateAssetMenu(fileName = "SimpleMovableAspect", menuName = "Configs/AspectConfigs/MovableAspectConfigs/SimpleMovableAspect")]
    [Serializable]
    public class SimpleMovableAspectConfig : AspectConfigBase<IMovableAspect, SimpleMovableAspect>
    {
        /// <summary>
        /// Defaults to 1; the other floats start at 0 unless set in the asset.
        /// </summary>
        public float DefaultSpeed = 1f;
        public float ColliderRadius;
        public float GravityFactor;
        public float LerpFactor;
        public bool HideOnStay;

        [Header("Rotate (delete soon)")]
        public SimpleMovableRotationType RotationType;
        public Vector3 RotationValue = Vector3.zero;

        public bool DoNotStopRotationAtTheEndTasks;
    }
}
