/*
 * At start, binds each preassigned marker to one capture point of the local user's team, in the
 * order the capture-points mode returns them. Nothing is bound when there is no local user or the
 * current mode is not a CapturedPointsMode.
 */
using System.Collections.Generic;
using Core;
using Core.GameLogic.GameModes;
using UnityEngine;

namespace Assets.Scripts.UI.Progress
{
    public class UICapturePointsProgress : MonoBehaviour
    {
        [SerializeField] private List<UICapturePointMarker> markers;

        protected void Start()
        {
            CreateMarkers();
        }

        private void CreateMarkers()
        {
            var localUser = Core.SharedSingletons.Game.InGameUsers?.LocalUser;
            if (localUser == null)
                return;

            Team localUserTeam = localUser.Team;
            CapturedPointData[] pointDatas = (Core.SharedSingletons.Game.ModeData as CapturedPointsMode)?.GetCapturePointDataForTeam(localUserTeam);
            if (pointDatas == null)
                return;

            // Markers are matched to points by index, so a count mismatch logs an error and binds
            // none of them.
            if (pointDatas.Length != markers.Count)
            {
                UnityEngine.Debug.LogError("Points data counts doesn't match with markers!");
                return;
            }

            for (int i = 0; i < pointDatas.Length; i++)
            {
                markers[i].Init(pointDatas[i].point);
            }
        }
    }
}
