/*
 * Stores an angle clamped to 0–360 and a radius clamped to 0–300, and records the last values
 * applied so callers can skip redundant updates. Only whole-number parts are compared, so changes
 * smaller than one unit do not count.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
   [Serializable]
   public class LevelItemPosition
   {
      /// <summary>
      /// Starting at 0 means a position of angle 0 and radius 0 reports no update needed until
      /// MarkUpdated(false) is called.
      /// </summary>
      private float _appliedAngleValue = 0;
      private float _appliedRadiusValue = 0;

      [Range(0, 360)]
      public float angle; 
      [Range(0, 300)]
      public float radius;

      public LevelItemPosition(float angle, float radius)
      {
         this.angle = Mathf.Clamp(angle, 0, 360);
         this.radius = Mathf.Clamp(radius, 0, 300);
      }

      public bool UpdateNeeded()
      {
         return (int)_appliedAngleValue != (int)angle || (int)_appliedRadiusValue != (int)radius;
      }

      public void MarkUpdated(bool updated)
      {
         // Passing false stores -1, which clamped values never truncate to, so the next
         // UpdateNeeded returns true.
         _appliedAngleValue = updated ? angle : -1;
         _appliedRadiusValue = updated ? radius : -1;
      }
   }
}
