/*
 * Base for stick tutorial hints. The subclass check runs only while the stick is released, and any
 * exception it throws is caught and discarded. A press hides targetObject, and a release records
 * lastPressTime for subclass delays.
 */
using UnityEngine;

namespace InGameTutorialsAssistants.SticksAssistants
{
    public abstract class TutorialSticksAssistantShared : MonoBehaviour
    {
        /// <summary>
        /// float.MinValue makes any wait measured from it already elapsed before the first release.
        /// </summary>
        protected float lastPressTime = float.MinValue;

        [SerializeField] protected GameObject targetObject;
        
        public abstract void AwakeElement();

        protected abstract void UpdateLogic();

        public virtual void UpdateLogic(bool isDown)
        {
            if (isDown)
                return;
            
            try
            {
                UpdateLogic();
            }
            catch 
            {
                
            }
        }

        public virtual void OnJoystickDown()
        {
            targetObject.SetActive(false);
        }
        
        public virtual void OnJoystickUp()
        {
            lastPressTime = Time.time;
        }

        
    }
}
