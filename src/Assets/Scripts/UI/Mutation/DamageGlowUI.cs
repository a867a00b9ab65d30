/*
 * Plays a damage glow animation through a static entry point that forwards to the most recently
 * awakened instance, and drops requests that arrive sooner than minDelay seconds after the last
 * accepted one.
 */
using UnityEngine;


namespace Assets.Scripts.UI.Mutation
{
    [RequireComponent(typeof(Animator))]
    public class DamageGlowUI : MonoBehaviour
    {
        private static int ANIMATION_SHOWING = Animator.StringToHash("Show");

        [SerializeField]
        private float minDelay = 0.25f;

        private static DamageGlowUI This;

        private float nextShowingTime;

        public static void Show()
        {
            // Does nothing while no instance is alive.
            This?.ShowImpl();
        }

        protected void Awake() {
            This = this;
        }

        protected void OnDestroy() {
            This = null;
        }

        private void ShowImpl()
        {
            if (Time.time < nextShowingTime)
                return;

            // E.g. with minDelay 0.25, a call at 10.0 s fires the trigger and calls before 10.25 s
            // are ignored.
            nextShowingTime = Time.time + minDelay;

            GetComponent<Animator>()?.SetTrigger(ANIMATION_SHOWING);
            return;
        }
    }
}
