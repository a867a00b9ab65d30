/*
 * Shows a water bottle count above a player: Initialize hides the object and its text, and
 * ShowCurrentWaterBottles shows both only while the count is positive.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Healthbars
{
    public class UIPlayerWaterCollector : MonoBehaviour
    {
        [SerializeField]
        [UsedImplicitly]
        private Text x;

        [SerializeField]
        [UsedImplicitly]
        private Text bottlesCountText;

        public void SetColor(Color color)
        {
        }

        /// <summary>
        /// A count of 0 or less hides the whole object and leaves the text as it was; for example,
        /// 3 activates the object, enables the text and writes "3".
        /// </summary>
        public void ShowCurrentWaterBottles(int neededCount)
        {
            gameObject.SetActive(neededCount > 0);

            if (neededCount <= 0)
            {
                return;
            }

            bool isValueAboveOne = neededCount >= 1;

            EnableText(isValueAboveOne);
            bottlesCountText.text = neededCount.ToString();
        }

        private void EnableText(bool value)
        {
            bottlesCountText.enabled = value;
        }

        public void Initialize()
        {
            gameObject.SetActive(false);
            bottlesCountText.enabled = false;
        }
    }
}
