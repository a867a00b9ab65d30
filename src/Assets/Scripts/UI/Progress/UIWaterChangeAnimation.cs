using UnityEngine;

namespace Assets.Scripts.UI.Progress
{
    /// <summary>
    /// Pooled animation prefab that UIWaterChangeIndicator plays for a water change.
    /// </summary>
    public class UIWaterChangeAnimation : MonoBehaviour
    {
    }
}
