/*
 * Maps each FxTransformType to the transform names that can serve as an effect attach point, so
 * callers can look up a node by type. Each entry is an array of candidate names; the hand entries
 * carry two alternatives each, and the others carry one.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Visual.Particles
{
    public static class FxTransformExtensions
    {
        public static string[] FX_TRANSFORM_ROOT = { "Fx-Root" };
        public static string[] FX_TRANSFORM_BODY = { "Fx-Body" };
        public static string[] FX_TRANSFORM_BODY_BONE = { "BoadyBone" };
        public static string[] FX_TRANSFORM_HEAD = { "Fx-Head" };
        public static string[] FX_TRANSFORM_HEAD_BONE = { "HeadBone" };
        public static string[] FX_TRANSFORM_OVER_HEAD = { "Fx-OverHead" };
        public static string[] FX_TRANSFORM_HAND_BONE_LEFT = { "LeftHandBone", "index_Lt_1_jnt" };
        public static string[] FX_TRANSFORM_HAND_BONE_RIGHT = { "RightHandBone", "index_Rt_1_jnt" };
        public static string[] GUN_TRANSFORMS = { "GUN" };

        /// <summary>
        /// Returns the shared static array itself, not a copy, so a caller that changes it changes
        /// the lookup for everyone.
        /// </summary>
        public static string[] GetNodeName(this FxTransformType type)
        {
            switch (type)
            {
                case FxTransformType.Root:
                    return FX_TRANSFORM_ROOT;
                case FxTransformType.Body:
                    return FX_TRANSFORM_BODY;
                case FxTransformType.BodyBone:
                    return FX_TRANSFORM_BODY_BONE;
                case FxTransformType.Gun:
                    return GUN_TRANSFORMS;
                case FxTransformType.Head:
                    return FX_TRANSFORM_HEAD;
                case FxTransformType.HeadBone:
                    return FX_TRANSFORM_HEAD_BONE;
                case FxTransformType.OverHead:
                    return FX_TRANSFORM_OVER_HEAD;
                case FxTransformType.LeftHandBone:
                    return FX_TRANSFORM_HAND_BONE_LEFT;
                case FxTransformType.RightHandBone:
                    return FX_TRANSFORM_HAND_BONE_RIGHT;
                // An unlisted enum value is logged as an error and falls back to the root names,
                // so the caller still gets a usable array.
                default:
                    Debug.LogError("Unnown FxTransformType type! " + type);
                    return FX_TRANSFORM_ROOT;
            }
        }
    }
}
