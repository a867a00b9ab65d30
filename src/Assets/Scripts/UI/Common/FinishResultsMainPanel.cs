using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    /// <summary>
    /// Root panel of the match results, which the battle UI creates under its panels on first use.
    /// </summary>
    public class FinishResultsMainPanel : MonoBehaviour
    {
    }
}
