using UnityEngine;
using UnityEngine.UI;

namespace SolleTia.DataProviders
{
    /// <summary>
    /// One level in an item's upgrade list: its number, what it gives, whether it is reached or
    /// the current one, the progress bar towards it and the arrow to the next level.
    /// </summary>
    public class UpgradeItemLevelElement : MonoBehaviour
    {
        [SerializeField] private Text levelText;
        [SerializeField] private Text descriptionText;
        [SerializeField] private Image progressFill;
        [SerializeField] private GameObject arrow;
        [SerializeField] private GameObject reachedState;
        [SerializeField] private GameObject lockedState;
        [SerializeField] private GameObject currentMark;
        [SerializeField] private Color descriptionColor = Color.white;
        [SerializeField] private Color upgradableNowDescriptionColor = Color.green;

        public void ConfigureItem(int level, bool reached, string description, bool isCurrent)
        {
            if (levelText != null)
                levelText.text = level.ToString();
            if (descriptionText != null)
            {
                descriptionText.text = description;
                descriptionText.color = descriptionColor;
            }
            SetReached(reached);
            if (currentMark != null)
                currentMark.SetActive(isCurrent);
            if (arrow != null)
                arrow.SetActive(true);
        }

        public void HideArrow()
        {
            if (arrow != null)
                arrow.SetActive(false);
        }

        /// <summary>Marks the level being upgraded to.</summary>
        public void SetUpgradableNowDescriptionColor()
        {
            if (descriptionText != null)
                descriptionText.color = upgradableNowDescriptionColor;
        }

        /// <summary>The level stays shown as not reached, e.g. while its upgrade still runs.</summary>
        public void KeepLockedState()
        {
            SetReached(false);
        }

        /// <summary>The level's upgrade has finished: it fills up and shows as reached.</summary>
        public void PlayFinishUpgradeAnimation()
        {
            SetFillAmount(1f);
            SetReached(true);
        }

        public void SetFillAmount(float fillAmount)
        {
            if (progressFill != null)
                progressFill.fillAmount = Mathf.Clamp01(fillAmount);
        }

        private void SetReached(bool reached)
        {
            if (reachedState != null)
                reachedState.SetActive(reached);
            if (lockedState != null)
                lockedState.SetActive(!reached);
        }
    }
}
