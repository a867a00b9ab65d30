/*
 * Fills a loading screen with a localized title and description from the given settings. It can
 * also swap in a random sprite from a serialized list.
 */
using UI.Configs;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class LoadingScreenHandler : MonoBehaviour
    {
        [SerializeField] private Image targetImage;
        [SerializeField] private Sprite[] sourceSprites;
        [SerializeField] private Text titleText;
        [SerializeField] private Text descriptionText;

        public void Initialize(LoadingScreenSettings settings)
        {
            titleText.text = Localization.Get(settings.TitleLocalizationKey);
            descriptionText.text = Localization.Get(settings.DescriptionLocalizatonKey);

            if (settings.UseRandomImage)
            {
                SelectRandomImage();
            }
        }

        private void SelectRandomImage()
        {
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to Length - 1. An empty sourceSprites array makes the indexing fail.
            int index = Random.Range(0, sourceSprites.Length);
            Sprite sprite = sourceSprites[index];

            targetImage.sprite = sprite;
            // Resizes the image to the pixel size of the chosen sprite.
            targetImage.SetNativeSize();
        }
    }
}
