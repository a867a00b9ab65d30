/*
 * Builds a level progress bar for the level range from startLevel to endLevel. Start places one
 * splitter per inner level, writes the two end labels, and widens progressLine to the player's
 * fractional level. The fractional level comes from PlayFabUserInfoCtrl.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.LoadingScreen
{
    public class UILevelRewardBar : MonoBehaviour
    {
        public int StartLevel => startLevel;
        public int EndLevel => endLevel;
        
        /// <summary>
        /// With the defaults 1 and 10, Start creates 8 splitters and maps levels 1 to 10 onto the
        /// bar.
        /// </summary>
        [SerializeField] private int startLevel = 1;
        [SerializeField] private int endLevel = 10;
        [SerializeField] private Text startLevelLabel;
        [SerializeField] private Text endLevelLabel;
        [SerializeField] private GameObject levelSplitter;
        [SerializeField] private GameObject splitterParent;
        /// <summary>
        /// With a left pivot, changing the width only extends the line to the right from a fixed
        /// start.
        /// </summary>
        [Tooltip("x pivot must be 0")] 
        [SerializeField] private Image progressLine;
        /// <summary>
        /// Width in units that a fully filled range maps to.
        /// </summary>
        [SerializeField] private float totalProgressWidth = 1200;
        /// <summary>
        /// Lower limit on the line width, so a bar with no progress still shows a visible stub.
        /// </summary>
        [SerializeField] private float minProgressWidth = 30;
        

        
        private void Start()
        {
            if (levelSplitter != null)
            {
                // For 1 to 10 this is 8 splitters, each placed at x = i * width / 8, which is 150,
                // 300 and so on for a width of 1200.
                var splittersCount = endLevel - startLevel - 1;
                var progressWidth = progressLine.rectTransform.rect.width;
                var splitterDistance = progressWidth / splittersCount;
                for (var i = 1; i <= splittersCount; ++i)
                {
                    // The false argument keeps the prefab's local layout instead of its world
                    // position.
                    var go = Instantiate(levelSplitter, splitterParent.transform, false);
                    var anchoredPosition = go.GetComponent<RectTransform>().anchoredPosition;
                    anchoredPosition.x = splitterDistance * i;
                    go.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
                }
            }

            if (startLevelLabel != null)
            {
                startLevelLabel.text = startLevel.ToString();
            }

            if (endLevelLabel != null)
            {
                endLevelLabel.text = endLevel.ToString();
            }

            var oldHeight = progressLine.rectTransform.sizeDelta.y;
            float currentLevel = PlayFabUserInfoCtrl.currentLevel;
            // The whole level plus the points earned, divided by
            // PlayFabUserInfoCtrl.LevelPointsToLevel for the next level. If that returns 100,
            // level 4 with 50 points becomes 4.5.
            currentLevel += (float)PlayFabUserInfoCtrl.currentLevelPoints / PlayFabUserInfoCtrl.LevelPointsToLevel((int)currentLevel + 1);
            // Continuing the example with range 1 to 10: (4.5 + 1 - 1) / 9 = 0.5. Clamp01 keeps
            // the result between 0 and 1.
            var levelProc = Mathf.Clamp01( ( currentLevel + 1 - startLevel) / (endLevel - startLevel));
            
            // With 0.5 and a total width of 1200 the line becomes 600 wide; the height stays at
            // its previous value.
            progressLine.rectTransform.sizeDelta = new Vector2(Mathf.Clamp(levelProc * totalProgressWidth, minProgressWidth, float.MaxValue), oldHeight );
        }

    }
}
