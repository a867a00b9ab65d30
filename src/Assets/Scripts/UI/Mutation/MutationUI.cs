/*
 * Keeps the Animator "Show" bool of every live instance in step with one static flag. Setting
 * Showed pushes the value to all registered instances, and each instance reapplies it when it
 * awakes or is re-enabled. Instances join the shared set in Awake and leave it in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Mutation
{
    [RequireComponent(typeof(Animator))]
    public class MutationUI : MonoBehaviour
    {
        private static int ANIMATION_SHOWING = Animator.StringToHash("Show");

        private static HashSet<MutationUI> UIParts = new HashSet<MutationUI>();

        private static bool _showed = false;

        public static bool Showed
        {
            get
            {
                return _showed;
            }
            set
            {
                _showed = value;
                foreach(var uiPart in UIParts)
                    uiPart.UpdateShowing();
            }
        }

        private void UpdateShowing()
        {
            // Cancels any pending apply so that only the latest flag value is written.
            StopAllCoroutines();

            // Coroutines cannot run on inactive objects; an inactive instance catches up through
            // OnEnable.
            if(gameObject.activeInHierarchy)
                StartCoroutine(UpdateShowingCoroutine());
        }

        private IEnumerator UpdateShowingCoroutine()
        {
            var animator = GetComponent<Animator>();

            // Waits frame by frame until the Animator reports it is initialized before writing the
            // parameter.
            while (!animator.isInitialized)
                yield return new WaitForEndOfFrame();

            // Reads the static field when the coroutine finishes, so it writes the flag's current
            // value, not the value it had when the coroutine started.
            animator.SetBool(ANIMATION_SHOWING, _showed);
        }

        private void Awake()
        {
            UIParts.Add(this);
            UpdateShowing();
        }

        private void OnEnable()
        {
            UpdateShowing();
        }

        private void OnDestroy()
        {
            UIParts.Remove(this);
        }
    }
}
