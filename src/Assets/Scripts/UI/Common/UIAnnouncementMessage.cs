using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
    /// <summary>
    /// A kill streak banner (its art is in the prefab) with the name of the user who made it; it
    /// hides itself after showingTime seconds.
    /// </summary>
    public class UIAnnouncementMessage : MonoBehaviour
    {
        [SerializeField]
        private Text label;

        [SerializeField]
        private float showingTime = 3f;

        private Coroutine hideCoroutine;

        /// <summary>
        /// Showing again while visible restarts the time.
        /// </summary>
        public void Show(string who)
        {
            label.text = who;
            gameObject.SetActive(true);

            if (hideCoroutine != null)
            {
                StopCoroutine(hideCoroutine);
            }

            hideCoroutine = StartCoroutine(HideAfter(showingTime));
        }

        private IEnumerator HideAfter(float time)
        {
            yield return new WaitForSeconds(time);
            hideCoroutine = null;
            gameObject.SetActive(false);
        }
    }
}
