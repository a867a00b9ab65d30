using System;
using System.Collections.Generic;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Visual
{
    /// <summary>
    /// A camera jolt: for Duration seconds after StartNew the battle camera is moved by Offset,
    /// turned by the rotation given to StartNew and scaled by Curve over the effect's time (0 to
    /// 1). Its strength falls to nothing at MaxDistance between the effect and the point the camera
    /// looks at.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "CameraMoveEffect", menuName = "Configs/Visual/CameraMoveEffect")]
    public class CameraMoveEffectConfig : ScriptableObject
    {
        private class RunningEffect
        {
            public CameraMoveEffectConfig Config;
            public Vector3 Position;
            public Quaternion Rotation;
            public float StartTime;
        }

        private static readonly List<RunningEffect> runningEffects = new List<RunningEffect>();

        public float Duration = 0.5f;
        public Vector3 Offset;
        public AnimationCurve Curve;
        public float MaxDistance = 30f;

        public void StartNew(Vector3 position, Quaternion rotation, IGameObject owner)
        {
            runningEffects.Add(new RunningEffect
            {
                Config = this,
                Position = position,
                Rotation = rotation,
                StartTime = Time.time
            });
        }

        /// <summary>
        /// The sum of the running effects' offsets for a camera looking at cameraPoint; effects
        /// that have ended are dropped.
        /// </summary>
        public static Vector3 GetCurrentOffset(Vector3 cameraPoint)
        {
            var result = Vector3.zero;
            for (var i = runningEffects.Count - 1; i >= 0; i--)
            {
                var effect = runningEffects[i];
                var config = effect.Config;
                var progress = config.Duration > 0f ? (Time.time - effect.StartTime) / config.Duration : 1f;
                if (progress >= 1f)
                {
                    runningEffects.RemoveAt(i);
                    continue;
                }

                var distanceFactor = config.MaxDistance > 0f
                    ? Mathf.Clamp01(1f - Vector3.Distance(effect.Position, cameraPoint) / config.MaxDistance)
                    : 1f;
                var curveFactor = config.Curve != null ? config.Curve.Evaluate(progress) : 1f - progress;
                result += effect.Rotation * config.Offset * (curveFactor * distanceFactor);
            }

            return result;
        }
    }
}
