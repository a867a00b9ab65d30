/*
 * Registers itself with the tutorials controller singleton once and unregisters when destroyed.
 * isInitialized guards against registering twice.
 */
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public class IndependentDynamicTutorial : DynamicTutorial
    {
        private bool isInitialized = false;

        private void Awake()
        {
            if (isInitialized == false && DynamicTutorialsController.Instance != null)
            {
                DynamicTutorialsController.Instance?.AddDynamicTutorial(this);
                isInitialized = true;
            }
        }
        
        private void OnEnable()
        {
            if (isInitialized == false)
            {
                // Retries registration here in case the controller did not exist yet when Awake
                // first ran.
                Awake();
            }
        }

        private void OnDestroy()
        {
            DynamicTutorialsController.Instance?.RemoveDynamicTutorial(this);
        }
    }
}
