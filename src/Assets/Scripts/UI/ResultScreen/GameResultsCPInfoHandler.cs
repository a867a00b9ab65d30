using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
    /// <summary>
    /// Per-capture-point indicator slot of the water defence results map.
    /// </summary>
    public class GameResultsCPInfoHandler : MonoBehaviour
    {
    }
}
