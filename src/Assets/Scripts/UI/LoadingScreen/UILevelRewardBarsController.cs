/*
 * Holds an inspector-set array of reward bars; Start is empty, so no bar is touched here.
 */
using UnityEngine;

namespace Assets.Scripts.UI.LoadingScreen
{
    public class UILevelRewardBarsController : MonoBehaviour
    {
        [SerializeField] private UILevelRewardBar[] rewardBars;

        private void Start()
        {
        }
    }
}
