/*
 * Base for notification checks: subclasses decide whether to notify, ProcessNotificationEvent
 * caches that answer, and UpdateAnimators later pushes the cached value into every listed
 * animator.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public abstract class PanelNotificationBlock : MonoBehaviour
    {
        private const string ANIMATION_STATE = "IsNeedToPlay";

        public Animator[] elementsAnimators;
        public GameObject[] notificationsObjects;

        private bool notificationStatus;

        protected abstract bool ProcessNotificationLogic();

        public virtual bool ProcessNotificationEvent()
        {
            notificationStatus = ProcessNotificationLogic();
            return notificationStatus;
        }

        public void UpdateAnimators()
        {
            foreach (Animator elementsAnimator in elementsAnimators)
            {
                // Call after ProcessNotificationEvent; before that the cached flag is false.
                elementsAnimator.SetBool(ANIMATION_STATE, notificationStatus);
            }
        }
    }
}
