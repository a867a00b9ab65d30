/*
 * Reminder placement data. The parameterless constructor leaves HasReminderPosition false, while
 * the point constructor marks the position as set and not yet shown.
 */
using UnityEngine;

namespace UI.UGUI.Recommendations {
    public class ReminderViewInfo {
        public bool HasReminderPosition;
        public Vector2 TargetScreenPoint;
		public bool Showed;

        public ReminderViewInfo() {
            // default constructor
        }
        
        public ReminderViewInfo(Vector2 targetScreenPoint) {
			Showed = false;
			HasReminderPosition = true;
            TargetScreenPoint = targetScreenPoint;
        }
    }
}
