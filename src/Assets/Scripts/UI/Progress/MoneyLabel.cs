/*
 * Shows the local user's money count in a Text label. It polls once per frame until the local user
 * data aspect exists, then subscribes to its money change event and writes the current value at
 * once. The handler is removed again when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.UserDataAspects;

namespace Assets.Scripts.UI.Progress
{
    public class MoneyLabel : MonoBehaviour
    {
        [SerializeField] private Text moneyLabel;
        /// <summary>
        /// Set once the subscription is made. OnEnable starts polling only while it is false, and
        /// UnSubscribe removes the handler only when it is true.
        /// </summary>
        private bool inited;

        protected void OnEnable()
        {
            if (!inited)
            {
                StartCoroutine(SubscribeCoroutine());
            }
        }

        protected void OnDestroy()
        {
            UnSubscribe();
        }

        private IEnumerator SubscribeCoroutine()
        {
            while(true)
            {
                IUserDataAspect userDataAspect = UserDataExtensions.GetLocalUserDataAspect();
                if (userDataAspect != null)
                {
                    userDataAspect.OnMoneysCountChanged += OnMoneysCountChanged;
                    // Write the current count right away rather than waiting for the event.
                    OnMoneysCountChanged(userDataAspect.MoneyCount);
                    inited = true;
                    yield break;
                }

                yield return null;
            }
        }

        private void UnSubscribe()
        {
            if (!inited)
                return;

            IUserDataAspect userDataAspect = UserDataExtensions.GetLocalUserDataAspect();
            if (userDataAspect != null)
            {
                userDataAspect.OnMoneysCountChanged -= OnMoneysCountChanged;
                inited = false;
            }
        }

        private void OnMoneysCountChanged(int count)
        {
            moneyLabel.text = count.ToString();
        }

    }
}
