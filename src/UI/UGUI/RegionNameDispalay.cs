/*
 * Shows the current region id in a Text on this object, or a dash while that id is empty, and
 * updates it when a region arrives.
 */
using static Core.Client;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class RegionNameDispalay : MonoBehaviour
    {
        private Text label;

        [UsedImplicitly]
        private void Start()
        {
            label = GetComponent<Text>();
            // Without a Text it returns before subscribing, so OnRegionGetted is never registered.
            if (label == null)
                return;

            label.text = RegionInfoController.CurrentRegion;
            if (label.text == "")
                label.text = "-";
            RegionInfoController.OnRegionGetted += OnRegionGetted;
        }

        private void OnRegionGetted(string regionId)
        {
            // Later values are shown as given, without the dash substitution.
            label.text = regionId;
        }

        private void OnDestroy()
        {
            RegionInfoController.OnRegionGetted -= OnRegionGetted;
        }
    }
}
