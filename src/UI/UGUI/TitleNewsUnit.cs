/*
 * Shows one news entry's title and body.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class TitleNewsUnit : MonoBehaviour
    {
        public Text dataLabel;
        public Text titleLabel;

        #region public interface

        public void SetNews(string title, string data)
        {
            // Only text that begins with the "playfab_news_" prefix is treated as a localization
            // key. Any other text is shown as it is.
            titleLabel.text = title.StartsWith("playfab_news_") ? Localization.Get(title) : title;
            dataLabel.text = data.StartsWith("playfab_news_") ? Localization.Get(data) : data;
        }

        #endregion
    }
}
