/*
 * Plays this result panel's show animation and then reveals the optional map panel, automatically
 * on enable or when Show is called directly.
 */
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
    public class GameResultsBase : MonoBehaviour
    {
        //unity hash values for performance and garbage deletions
        private static int ANIMATOR_SHOW = Animator.StringToHash("Show");

        [SerializeField]
        private bool showOnEnable = true;
        [SerializeField]
        private GameResultsMapHandler mapHandler;


        protected virtual void OnEnable()
        {
            if (showOnEnable)
            {
                Show();
            }
        }

        public virtual void Show()
        {
            GetComponent<Animator>().SetTrigger(ANIMATOR_SHOW);

            ShowMap();

            ShowAdditiveInfo();
        }

        private void ShowMap()
        {
            // The map panel is optional; when none is assigned, Show still calls ShowAdditiveInfo.
            if (mapHandler != null)
            {
                mapHandler.Show();
            }
        }

        /// <summary>
        /// Empty hook run last in Show, so overrides add extra info without repeating the trigger
        /// or map steps.
        /// </summary>
        protected virtual void ShowAdditiveInfo()
        { }
    }
}
