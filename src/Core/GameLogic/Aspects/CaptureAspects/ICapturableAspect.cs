/*
 * Declares the states of a capturable element and the aspect that tracks its capture. The aspect
 * exposes progress as raw values and percents, per-team progress in a dictionary, and radii for
 * capture and defence. It also exposes lock state and callbacks raised on capture, loss, lock
 * changes and percent changes.
 */
using System;
using System.Collections.Generic;

namespace Core.GameLogic.Aspects.CaptureAspects
{
    public enum CapturableElementState
    {
        /// <summary>
        /// Empty is set explicitly to 0, and the other states follow as 1 to 5.
        /// </summary>
        Empty = 0,
        UnderCapturing,
        FullyCaptured,
        Locked,
        Defending,
        Contesting
    }

    public interface ICapturableAspect : IAspect, IReleasable
    {
        bool IsCaptured { get; }
        float CapturedValue { get; }
        float NecessaryCaptureValue { get; }
        float CaptureRadius { get; }
        float GetCapturePercent { get; }
        float CapturePower { get; }
        CapturableElementState ElementState { get; }
        Team PointTeam { get; }
        Action<Team, ICapturableAspect> OnCaptured { get; set; }
        Action<Team> OnLoosed { get; set; }
        Action<bool> OnLockStateChanged { get; set; }
        bool IsLocked { get; }
        float DefenceRadius { get; }
        Team DefaultTeam { get; }
        Action<float> OnCapturablePercentChanged { get; set; }
        /// <summary>
        /// The dictionary has a setter, so the whole per-team map can be replaced as well as read.
        /// </summary>
        Dictionary<Team, float> TeamsCapturedValues { get; set; }

        float GetCapturePercentForTeam(Team team);
    }
}
