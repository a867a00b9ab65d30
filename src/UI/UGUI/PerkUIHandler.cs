using System;
using Core.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// A perk's button on a gun: the perk ids it stands for (the first is the perk itself) and,
    /// once set, the time left until the perk expires (UTC), kept current every frame.
    /// </summary>
    public class PerkUIHandler : MonoBehaviour
    {
        public string[] ids = new string[0];

        [SerializeField] private Text expirationLabel;

        private DateTime expirationDate;
        private bool hasExpiration;

        public void SetExpiration(DateTime expiration)
        {
            expirationDate = expiration;
            hasExpiration = true;
            UpdateExpirationLabel();
        }

        /// <summary>
        /// Shows the time left at the given local position, where the inventory preview puts it.
        /// </summary>
        public void ShowInventoryExpiration(Vector3 labelPosition)
        {
            expirationLabel.transform.localPosition = labelPosition;
            expirationLabel.gameObject.SetActive(hasExpiration);
            UpdateExpirationLabel();
        }

        /// <summary>
        /// The perk no longer holds on its gun, so it has no time left to show.
        /// </summary>
        public void SetAsRemoved()
        {
            hasExpiration = false;
            expirationLabel.gameObject.SetActive(false);
        }

        private void Update()
        {
            UpdateExpirationLabel();
        }

        private void UpdateExpirationLabel()
        {
            if (!hasExpiration)
            {
                return;
            }

            var timeLeft = expirationDate - DateTime.UtcNow;
            expirationLabel.text = StringFormatHelper.TimeSpanToStringWithDays(timeLeft > TimeSpan.Zero ? timeLeft : TimeSpan.Zero);
        }
    }
}
