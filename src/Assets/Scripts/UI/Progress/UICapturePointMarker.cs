/*
 * Drives a fill image from one capture point. Init keeps the point, subscribes to its percent
 * change and applies the current percent at once, so the fill is right before any change arrives.
 * OnDestroy unsubscribes, so the destroyed marker stops getting the point's events.
 */
using Core.GameLogic.Aspects.CaptureAspects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Progress
{
    /// <summary>
    /// HUD marker of one capture point: its fill follows the point's capture percent.
    /// </summary>
    public class UICapturePointMarker : MonoBehaviour
    {
        [SerializeField] private Image captureFill;

        private CapturablePointAspect point;

        public void Init(CapturablePointAspect point)
        {
            this.point = point;
            point.OnCapturablePercentChanged += OnCapturablePercentChanged;
            OnCapturablePercentChanged(point.GetCapturePercent);
        }

        private void OnCapturablePercentChanged(float percent)
        {
            captureFill.fillAmount = percent;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // The null check covers a marker destroyed before Init was ever called.
            if (point != null)
                point.OnCapturablePercentChanged -= OnCapturablePercentChanged;
        }
    }
}
