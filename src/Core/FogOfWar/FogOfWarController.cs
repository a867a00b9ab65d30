/*
 * Tracks per-team fog of war on a LevelWidth by LevelHeight grid, leaving storage and reveal/cover
 * math to FogOfWarSmartBufer. Dynamic areas add or remove per-cell counters for each of their
 * teams. StartFog never returns: each pass waits on an event that UpdateFog sets, then runs one
 * buffer update scaled by elapsed time. Queries map world x and z through FogScale and FogOffset
 * into cells and read a team's CurrentVisible flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.FogOfWar
{
    public class FogOfWarController : IFogOfWarController
    {
        public int LevelWidth { get; }
        public int LevelHeight { get; }
        public Vector3 FogOffset { get; set; }
        public Vector3 FogCenter { get; set; }
        public float FogScale { get; set; }

        /// <summary>
        /// Guards against applying an area's counters twice or removing them for an area never
        /// added.
        /// </summary>
        private readonly HashSet<IFogOfWarDynamicArea> dynamicAreas = new HashSet<IFogOfWarDynamicArea>();
        /// <summary>
        /// Handed to the buffer on every prepare and update pass; duplicates are allowed and Remove
        /// drops the first match only.
        /// </summary>
        private readonly List<Revealer> fogOfWarRevealer = new List<Revealer>();
        /// <summary>
        /// Only the LocalUserTeam setter changes this, so it is empty until that setter gets a new
        /// value and then holds just the current local team.
        /// </summary>
        private readonly HashSet<Team> observedTeams = new HashSet<Team>();

        private Team localUserTeam;
        public event Action OnFogOfWarUpdated;
        public event Action<byte> OnTeamsWithoutFogUpdated;

        public Team LocalUserTeam
        {
            get => localUserTeam;
            // Moves the old team out of the buffer's visual observers and observedTeams before
            // adding the new one; before the first change the old value is default(Team).
            set
            {
                if (localUserTeam == value)
                {
                    return;
                }

                smartBufer.RemoveVisualObservedTeam(localUserTeam);

                if (observedTeams.Contains(localUserTeam))
                {
                    observedTeams.Remove(localUserTeam);
                }

                localUserTeam = value;

                smartBufer.AddVisualObservedTeam(localUserTeam);

                if (!observedTeams.Contains(localUserTeam))
                {
                    observedTeams.Add(localUserTeam);
                }
            }
        }

        private FogOfWarSmartBufer smartBufer;
        /// <summary>
        /// Starts signalled, but StartFog resets it before its first wait, so no pass runs until
        /// UpdateFog sets it.
        /// </summary>
        private ManualResetEvent threadReserEvent = new ManualResetEvent(true);
        /// <summary>
        /// True from UpdateFog's signal until the worker loop comes round again; UpdateFog calls in
        /// between do nothing.
        /// </summary>
        private bool inProgress;

        public enum OnOffEnum
        {
            Off = 0,
            On = 1
        }

        public bool InProgress
        {
            get => inProgress;
            private set => inProgress = value;
        }

        /// <summary>
        /// FogScale and FogOffset start at zero, so until they are set every queried position maps
        /// to cell (0, 0).
        /// </summary>
        public FogOfWarController(int levelWidth, int levelHeight)
        {
            LevelWidth = levelWidth;
            LevelHeight = levelHeight;

            smartBufer = new FogOfWarSmartBufer(LevelWidth, LevelHeight);
        }

        public Color32[] GetFogOfWarColor(Team forTeam)
        {
            return smartBufer.GetResultColor(forTeam);
        }

        public void AddRevealer(Revealer revealer)
        {
            fogOfWarRevealer.Add(revealer);
        }

        public void RemoveRevealer(Revealer revealer)
        {
            fogOfWarRevealer.Remove(revealer);
        }

        public void PrepareFogForUpdate()
        {
            OnFogOfWarUpdated?.Invoke();
            smartBufer.PrepareFogForUpdate(fogOfWarRevealer, observedTeams);
        }

        public void StartFog(float revealSpeed, float coverSpeed)
        {
            while (true)
            {
                // Reset comes before clearing InProgress: once InProgress is false UpdateFog may
                // Set again, and the reverse order could wipe that signal.
                threadReserEvent.Reset();
                InProgress = false;
                // Taken before waiting, so dt spans the idle wait since the previous pass.
                var startTime = DateTime.Now;

                threadReserEvent.WaitOne();

                try
                {
                    // Example: 0.03 s clamps to 0.1 and 4 s clamps to 1.0; both speeds are
                    // multiplied by it.
                    var dt = Mathf.Clamp((float)(DateTime.Now - startTime).TotalSeconds, 0.1f, 1.0f);

                    smartBufer.UpdateFog(fogOfWarRevealer, revealSpeed * dt, coverSpeed * dt);
                }
                catch (Exception ex)
                {
                    // Logged rather than rethrown so one failing pass does not end the loop.
                    Debug.LogErrorSomeMagic($"FOG TRUBLE!{ex}");
                }
            }
        }

        public void UpdateFog()
        {
            if (!InProgress)
            {
                InProgress = true;
                threadReserEvent.Set();
            }
        }

        /// <summary>
        /// One cell per entry: green is height, red of 127 or more marks a blocker (126 does not),
        /// blue is bush height. resistanceMap must not be longer than MapData.
        /// </summary>
        public void SetResistanceMap(Color32[] resistanceMap)
        {
            for (var i = 0; i < resistanceMap.Length; i++)
            {
                smartBufer.MapData[i].Height = resistanceMap[i].g;
                smartBufer.MapData[i].IsBlocker = resistanceMap[i].r >= 127;
                smartBufer.MapData[i].BushHeight = resistanceMap[i].b;
            }
        }

        /// <summary>
        /// Adding the same area again does nothing, so its counters rise once.
        /// </summary>
        public void AddFogOfWarDynamicArea(IFogOfWarDynamicArea area)
        {
            if (!dynamicAreas.Contains(area))
            {
                dynamicAreas.Add(area);

                SetActivationOfDynamicArea(area, true);
            }
        }

        /// <summary>
        /// Unregistered areas are ignored, so counters are never lowered for an area that never
        /// raised them.
        /// </summary>
        public void RemoveFogOfWarDynamicArea(IFogOfWarDynamicArea area)
        {
            if (dynamicAreas.Contains(area))
            {
                dynamicAreas.Remove(area);
                
                SetActivationOfDynamicArea(area, false);
            }
        }

        /// <summary>
        /// Rewrites positions in place into grid coordinates, so the caller's array changes. For
        /// each observed team with a map, the team is revealed if forceVisible holds for the
        /// actor's team or any position is visible; returns true if any forTeams entry changed.
        /// </summary>
        public bool IsRevealedForTeams(Vector3[] positions, Dictionary<Team, bool> forTeams,
            Dictionary<Team, ForceVisibilityParams> visibleParams, Team actorTeam, bool forceVisible)
        {
            var isChanged = false;

            for (var i = 0; i < positions.Length; i++)
            {
                positions[i].x = positions[i].x * FogScale + FogOffset.x;
                positions[i].z = positions[i].z * FogScale + FogOffset.z;
            }

            foreach (var team in observedTeams)
            {
                var teamMapData = smartBufer.GetTeamMapCell(team);

                if (teamMapData == null)
                {
                    continue;
                }

                var isRevealed = forceVisible && team == actorTeam;

                if (!isRevealed)
                {
                    for (var i = 0; !isRevealed && i < positions.Length; i++)
                    {
                        isRevealed = this.IsRevealed(positions[i].x, positions[i].z, teamMapData);
                    }
                }

                if (isRevealed)
                {
                    if (!forTeams.ContainsKey(team) || !forTeams[team])
                    {
                        forTeams[team] = true;
                        isChanged = true;
                    }
                }
                else if (forTeams.ContainsKey(team))
                {
                    // A visible team no longer revealed stays true only when visibleParams forces
                    // it, and counts as a change only when it drops to false.
                    if (forTeams[team])
                    {
                        var hasForceVisible = false;
                        if (visibleParams.ContainsKey(team))
                        {
                            hasForceVisible = visibleParams[team].ForceVisible;
                        }

                        forTeams[team] = hasForceVisible;
                        if (!hasForceVisible)
                        {
                            isChanged = true;
                        }
                    }
                    else if (visibleParams.ContainsKey(team) && visibleParams[team].ForceVisible)
                    {
                        // Hidden but forced visible: turn it on. Teams absent from forTeams and
                        // not revealed get no entry.
                        forTeams[team] = true;
                        isChanged = true;
                    }
                }
            }

            // Keys are copied so entries can be written during the loop; any team no longer
            // observed is set false and reported as a change even if already false.
            foreach (var team in new List<Team>(forTeams.Keys))
            {
                if (!observedTeams.Contains(team))
                {
                    forTeams[team] = false;
                    isChanged = true;
                }
            }

            return isChanged;
        }

        public bool IsRevealed(Vector3 position)
        {
            position.x = position.x * FogScale + FogOffset.x;
            position.z = position.z * FogScale + FogOffset.z;


            // Only the local team's map is read; a null map or an out-of-grid position gives
            // false, and the struct copy leaves the caller's position untouched.
            var teamMapData = smartBufer.GetTeamMapCell(LocalUserTeam);

            return IsRevealed(position.x, position.z, teamMapData);
        }

        public void SynhAllFog(byte value)
        {
            // Hands the byte and the buffer's TeamsWithoutFog set to
            // TeamExtensions.DeserializeHashSet.
            TeamExtensions.DeserializeHashSet(smartBufer.TeamsWithoutFog, value);
        }

        /// <summary>
        /// Counters rather than flags: two areas on one cell raise it to 2 and removing one leaves
        /// 1. The team map is created if missing, even when coordinates are null.
        /// </summary>
        private void SetActivationOfDynamicArea(IFogOfWarDynamicArea area, bool isActive)
        {
            foreach (var t in area.GetTeams())
            {
                var teamData = smartBufer.GetOrCreateTeamMapCell(t);

                var pixelsInArea = area.GetCoordinates();

                if (pixelsInArea != null)
                {
                    for (var j = 0; j < pixelsInArea.Length; j++)
                    {
                        switch (area.Type)
                        {
                            case FogOfWarDynamicAreaType.BlockVision:
                                if (isActive)
                                {
                                    teamData[pixelsInArea[j]].IsBlockVision++;
                                }
                                else
                                {
                                    teamData[pixelsInArea[j]].IsBlockVision--;
                                }

                                break;
                            case FogOfWarDynamicAreaType.AlwaysVisible:
                                if (isActive)
                                {
                                    teamData[pixelsInArea[j]].IsAlwaysVisible++;
                                }
                                else
                                {
                                    teamData[pixelsInArea[j]].IsAlwaysVisible--;
                                }

                                break;

                            default:
                                Debug.LogError("Unknown IFogOfWarDynamicArea type!");
                                break;
                        }
                    }
                }
            }
        }

        private bool IsRevealed(float xPosition, float zPosition, FogOfWarSmartBufer.TeamMapCell[] teamMapData)
        {
            // Without these checks x = -0.5 floors to -1 and reads the last cell of the row
            // before.
            if (xPosition < 0f || xPosition >= LevelWidth || zPosition < 0f || zPosition >= LevelHeight)
            {
                return false;
            }

            if (teamMapData == null)
            {
                return false;
            }

            // Row-major index: with LevelWidth 128, x 5.7 and z 2.3 give 2 * 128 + 5 = 261.
            var mapDataIndex = Mathf.FloorToInt(zPosition) * LevelWidth + Mathf.FloorToInt(xPosition);

            return teamMapData[mapDataIndex].CurrentVisible;
        }
    }
}
