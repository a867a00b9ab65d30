/*
 * Warning label: Show sets the text and, after the given number of seconds measured with
 * WaitForSeconds, raises OnNeedRelease with itself.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
    public class UIWarningMessage : MonoBehaviour, IAutoReleasable<UIWarningMessage>
    {
        
        [SerializeField]
        Text label;

        public event Action<UIWarningMessage> OnNeedRelease;

        public void Show(string message, float time)
        {
            label.text = message;

            // Coroutines cannot start on an inactive object, so an inactive label gets its text
            // but no release timer.
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                StartCoroutine( ReleaseAfter(time) );
            }
        }

        IEnumerator ReleaseAfter(float time)
        {
            yield return new WaitForSeconds(time);
            OnNeedRelease.Invoke(this);
        }
    }
}
