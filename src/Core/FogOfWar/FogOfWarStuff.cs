/*
 * Small fog helpers: a timed-or-flagged forced-visibility state, a Revealer that caches a
 * GameObject's position and vision ranges in fog-grid units using the static
 * FogOfWarManager.FogController, and an extension that reports whether a fog actor is hidden from
 * view.
 */
using Core.GameLogic.Aspects;
using Core.CombineValue;
using UnityEngine;

namespace Core.FogOfWar
{
    public class ForceVisibilityParams
    {
        private float visibilityTime = 0f;

        /// <summary>
        /// Forced while the timer is positive or while the combined modifier is true.
        /// </summary>
        public bool ForceVisible => visibilityTime > 0f || ForceVisibilityModificator.CurrentValue;

        public CombineBoolValue ForceVisibilityModificator { get; } = new CombineBoolValue(false);

        public ForceVisibilityParams(float onTime)
        {
            RefreshTime(onTime);
        }

        public void RefreshTime(float newTime)
        {
            visibilityTime = newTime;
        }

        /// <summary>
        /// Once the timer has gone below zero this returns false without checking the modifier;
        /// otherwise it subtracts delta and reports ForceVisible. From 0.1 with delta 0.3 the timer
        /// becomes -0.2 and the call returns the modifier's value; the next call returns false.
        /// </summary>
        public bool DecreaseTime(float delta)
        {
            if (visibilityTime < 0f)
            {
                return false;
            }
            visibilityTime -= delta;
            return ForceVisible;
        }
    }

    public class Revealer
    {
        private readonly GameObject revealerObject;

        public Vector3 Position { get; private set; }

        public Vector3 ScaledPosition { get; private set; }

        public Team Team { get; set; }

        public float UpVision { get; set; }

        public float ScaledVisionRange { get; private set; }

        public float ScaledVisionRangeInsideBush { get; private set; }
        public float ScaledVisionRangeAroundBush { get; private set; }

        public Revealer(float visionRange, Team team, float upVision, GameObject revealerObject
            , float visionRangeInsideBush, float visionRangeArounBush)
        {
            // Without a controller the revealer keeps default values and no object, so
            // UpdatePosition never moves it.
            if (FogOfWarManager.FogController == null)
            {
                Debug.LogError("Fog of war controller are null!!! Look on this sequence!!!");
                return;
            }
            this.revealerObject = revealerObject;
            // Ranges are scaled by FogScale once here, so a later FogScale change does not affect
            // an existing revealer.
            ScaledVisionRange = visionRange * FogOfWarManager.FogController.FogScale;
            ScaledVisionRangeInsideBush = visionRangeInsideBush * FogOfWarManager.FogController.FogScale;
            ScaledVisionRangeAroundBush = visionRangeArounBush * FogOfWarManager.FogController.FogScale;
            Team = team;
            UpVision = upVision;
            UpdatePosition();
        }

        public void UpdatePosition()
        {
            // Unity's object test is false for both null and destroyed objects, so the last
            // position is kept once the object is gone.
            if (revealerObject)
            {
                Position = revealerObject.transform.position;
                // Scaled world position plus the grid offset; the fog buffer floors this into a
                // grid cell.
                ScaledPosition = Position * FogOfWarManager.FogController.FogScale + FogOfWarManager.FogController.FogOffset;
            }
        }
    }

    public static class FogOfWarExtensions
    {
        public static bool IsFaded(this IFogOfWarActorAspect fogActor)
        {
            // A missing actor counts as not faded.
            if (fogActor == null)
            {
                return false;
            }

            return !fogActor.IsVisible || fogActor.IsInvisible.CurrentValue;
        }
    }
}
