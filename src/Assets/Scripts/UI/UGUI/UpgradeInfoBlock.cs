using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UGUI
{
    /// <summary>
    /// Info popup of one hero characteristic: its title and one line per upgrade level, the
    /// current level highlighted, placed at the row that opened it.
    /// </summary>
    public class UpgradeInfoBlock : MonoBehaviour
    {
        [SerializeField] private Text titleText;
        [SerializeField] private Text[] levelTexts;
        [SerializeField] private Color currentLevelColor = Color.green;
        [SerializeField] private Color otherLevelColor = Color.white;
        [SerializeField] private Transform block;
        [SerializeField] private Transform pipe;

        /// <summary>
        /// Lines past the descriptions are hidden; at level -1 no line is highlighted.
        /// </summary>
        public void Activate(int currentLevel, string[] descriptions, string characteristicLocalization,
            Transform infoBlockTransform, Transform infoPipeTransform)
        {
            titleText.text = Localization.Get(characteristicLocalization, true);

            for (var i = 0; i < levelTexts.Length; i++)
            {
                var hasDescription = descriptions != null && i < descriptions.Length;
                levelTexts[i].gameObject.SetActive(hasDescription);
                if (!hasDescription)
                {
                    continue;
                }

                levelTexts[i].text = descriptions[i];
                levelTexts[i].color = i == currentLevel ? currentLevelColor : otherLevelColor;
            }

            block.position = infoBlockTransform.position;
            pipe.position = infoPipeTransform.position;
            gameObject.SetActive(true);
        }
    }
}
