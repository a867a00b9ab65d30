/*
 * When enabled, restores the animation progress of every registered road map line part, then asks
 * the enclosing RoadMapFrontendPanel, if there is one, to restore its scroll position.
 */
using System.Collections.Generic;

using UnityEngine;

using Assets.Scripts.UI.ResultScreen;

namespace Assets.Scripts.UI.RoadMap {
  public class RoadMapContentHandler : MonoBehaviour {
    protected List<RoadMapLinePartHandler> roadMapLinePartHandlers = new List<RoadMapLinePartHandler>();

    private void OnEnable() {
      foreach (RoadMapLinePartHandler roadMapLinePartHandler in roadMapLinePartHandlers) {
        roadMapLinePartHandler.RestoreAnimationProgress();
      }

      var roadMap = gameObject.GetComponentInParent<RoadMapFrontendPanel>();
      if (roadMap != null) {
        roadMap.RestoreScrollPosition();
      }
    }

    /// <summary>
    /// Keeps a reference to the caller's list, so later changes to that list show up on the next
    /// enable.
    /// </summary>
    public void InitWithRoadmapTileHandlers(List<RoadMapLinePartHandler> handlers) {
      roadMapLinePartHandlers = handlers;
    }
  }
}
