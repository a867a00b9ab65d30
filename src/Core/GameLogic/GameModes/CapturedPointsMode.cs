/*
 * Decides, per team, whether a capture point is available to that team, using two serialized
 * per-team arrays of point data. IsPointActiveForTeam picks the team's array through
 * GetCapturePointDataForTeam and finds the entry for the point. It then requires every necessary
 * point, and enough of the additive points, to be captured by that same team. Awake only adds a
 * log when the inherited point list is empty.
 */
using Core.GameLogic.Aspects.CaptureAspects;
using Core.Matchmaking;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.GameModes
{
    [System.Serializable]
    public class CapturedPointData
    {
        public string Name;
        [SerializeField] public CapturablePointAspect point;
        [SerializeField] public CapturablePointAspect[] NecessaryPoints;
        [SerializeField] public CapturablePointAspect[] AdditivePoints;
        public int AdditivePointsCount = 1;
        [UsedImplicitly]
        [SerializeField] public byte PointGeneration;
        [UsedImplicitly]
        [SerializeField] public CapturablePointAspect[] PointsToIgnoreSpline;
        [UsedImplicitly]
        [SerializeField] public bool DrawSplittedSplines;
        [SerializeField]
        [UsedImplicitly]
        public int[] SplineIndexes;
    }
    /// <summary>
    /// Игровой режим в котором существуют точки захвата и команды.
    /// Каждая команда может захватывать точек, они добавятся в текущее кол-во очков команды.
    /// Каждые k-секунд, команды получают m-очков, если есть хотя-бы 1 захваченная точка.
    /// По истечению n-минут, побеждает команда которая набрала больше всех очков.
    /// </summary>
    public class CapturedPointsMode : InGameMode
    {
        [SerializeField][Header("Данные точек захвата для первой команды")]
        public CapturedPointData[] teamFirstCapturePointsData;
        [SerializeField][Header("Данные точек захвата для второй команды")]
        public CapturedPointData[] teamSecondCapturePointsData;

        protected override void Awake()
        {
            base.Awake();

            // An empty inherited point list is only logged, and the early return skips nothing
            // else here.
            if (CapturablePointsAspects.Length.Equals(0))
            {
                Debug.Log("Can't find capturable points!!!");
                return;
            }
        }
        public override MatchType MatchType => MatchType.Captured;

        public override bool IsPointActiveForTeam(Team team, CapturablePointAspect point)
        {
            CapturedPointData[] data = GetCapturePointDataForTeam(team);
            // A null array means the team is neither Team0 nor Team1. An empty array instead falls
            // through to the final false.
            if (data == null)
            {
                Debug.LogError($"Can't find point team data for team = {team}");
                return false;
            }

            // Only the first entry whose point matches is evaluated, because every path inside it
            // returns, so later duplicates for the same point are never read.
            foreach (CapturedPointData t1 in data)
            {
                if (t1.point != point)
                {
                    continue;
                }
                foreach (CapturablePointAspect necessaryPoint in t1.NecessaryPoints)
                {
                    // A necessary point held by the other team counts the same as an uncaptured
                    // one.
                    if (!necessaryPoint.IsCaptured || necessaryPoint.PointTeam != team)
                    {
                        return false;
                    }
                }
                // With no additive points both counters stay 0, so the check passes once all
                // necessary points are held. With 3 additive points and AdditivePointsCount 2, two
                // of them must be owned by this team.
                int necessaryCount = 0;
                int pointCount = 0;
                if (t1.AdditivePoints.Length != 0)
                {
                    necessaryCount = t1.AdditivePointsCount;
                    // Проверям кол-во захваченных дополнительных точек.
                    foreach (CapturablePointAspect additivePoint in t1.AdditivePoints)
                    {
                        if (additivePoint.IsCaptured && additivePoint.PointTeam == team)
                        {
                            pointCount++;
                        }
                    }
                }

                return pointCount >= necessaryCount;
            }

            // A point that is not listed in the team's data is never active for that team.
            return false;
        }

        public CapturedPointData[] GetCapturePointDataForTeam(Team team)
        {
            switch (team)
            {
                case Team.Team0:
                    return teamFirstCapturePointsData;
                case Team.Team1:
                    return teamSecondCapturePointsData;
                default:
                    return null;
            }
        }
    }
}
