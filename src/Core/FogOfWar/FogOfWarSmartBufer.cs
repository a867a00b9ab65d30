/*
 * Computes per-team fog visibility on a width×height grid shared by all teams, with cells indexed
 * as y×width + x. MapData holds static terrain per cell, each observed team gets its own
 * TeamMapCell array, and teams added as visual observers also get a Color32 array whose red
 * channel fades toward revealed or hidden. PrepareFogForUpdate registers teams and refreshes
 * revealer positions; UpdateFog then fades colours from the previous pass's visibility, resets
 * visibility to each cell's always-visible flag, and recomputes it by recursive shadowcasting in
 * eight octants from every allied revealer.
 */
using Core.GameLogic.GameModes;
using System.Collections.Generic;
using UnityEngine;

namespace Core.FogOfWar
{
    public class FogOfWarSmartBufer
    {
        /// <summary>
        /// Static terrain per cell, shared by all teams.
        /// </summary>
        public struct MapCell
        {
            public byte Height;
            public bool IsBlocker;
            public byte BushHeight;
        }

        /// <summary>
        /// Per-team cell state; CurrentVisible is rebuilt on each UpdateFog, while the two byte
        /// flags count as set when nonzero.
        /// </summary>
        public struct TeamMapCell
        {
            public byte IsAlwaysVisible;
            public byte IsBlockVision;
            public bool CurrentVisible;
        }

        /// <summary>
        /// Half-width of a cell used for its edges in the shadowcasting slopes.
        /// </summary>
        private const float SLOPE_SIZE = 0.7f;
        /// <summary>
        /// Bush heights differing by more than this count as separate bushes.
        /// </summary>
        private const byte BUSHES_COMPARE_DELTA = 50;
        private const byte COLOR_REVEALED = 255;
        private const byte COLOR_HIDDEN = 0;

        private InGameMode GameData => SharedSingletons.Game.ModeData;

        public readonly HashSet<Team> TeamsWithoutFog = new HashSet<Team>();
        public readonly MapCell[] MapData;
        private readonly HashSet<Team> ObservedTeams = new HashSet<Team>();
        private readonly Dictionary<Team, TeamMapCell[]> teamMapData = new Dictionary<Team, TeamMapCell[]>();
        private readonly Dictionary<Team, Color32[]> teamColorResult = new Dictionary<Team, Color32[]>();
        private readonly int levelWidth;
        private readonly int levelHeight;
        /// <summary>
        /// MapData is sized once here; team arrays created later use the same width×height length.
        /// </summary>
        public FogOfWarSmartBufer(int levelWidth, int levelHeight)
        {
            this.levelWidth = levelWidth;
            this.levelHeight = levelHeight;
            int length = levelWidth * levelHeight;
            MapData = new MapCell[length];
        }

        /// <summary>
        /// Creating the team's cell array on first observation lets UpdateFog index teamMapData for
        /// every observed team.
        /// </summary>
        private void AddObservedTeam(Team team)
        {
            if (ObservedTeams.Contains(team))
            {
                return;
            }
            ObservedTeams.Add(team);
            GetOrCreateTeamMapCell(team);
        }

        private void RemoveObservedTeam(Team team)
        {
            if (ObservedTeams.Contains(team) == false)
            {
                return;
            }
            ObservedTeams.Remove(team);
        }

        public TeamMapCell[] GetTeamMapCell(Team team)
        {
            if (teamMapData.ContainsKey(team) == false)
            {
                return null;
            }

            return teamMapData[team];
        }

        public TeamMapCell[] GetOrCreateTeamMapCell(Team team)
        {
            if (teamMapData.ContainsKey(team) == false)
            {
                var tempTeamMapCell = new TeamMapCell[levelWidth * levelHeight];
                teamMapData.Add(team,tempTeamMapCell);
            }
            return teamMapData[team];
        }

        /// <summary>
        /// Colour arrays start with every byte zero, so the red channel fades up from hidden.
        /// </summary>
        public void AddVisualObservedTeam(Team team)
        {
            if (teamColorResult.ContainsKey(team))
            {
                return;
            }
            int size = levelWidth * levelHeight;
            Color32[] tempColor32 = new Color32[size];
            for (int i = 0; i < size; i++)
            {
                tempColor32[i] = new Color(0f, 0f, 0f, 0f);
            }
            teamColorResult.Add(team, tempColor32);
        }

        public void RemoveVisualObservedTeam(Team team)
        {
            if (teamColorResult.ContainsKey(team) == false)
            {
                return;
            }
            teamColorResult.Remove(team);
        }

        public Color32[] GetResultColor(Team team)
        {
            if (teamColorResult.ContainsKey(team) == false)
            {
                return null;
            }
            return teamColorResult[team];
        }

        /// <summary>
        /// This method only adds teams. Positions are refreshed here so UpdateFog works from the
        /// ScaledPosition values set before its pass.
        /// </summary>
        public void PrepareFogForUpdate(List<Revealer> fogOfWarRevealer, HashSet<Team> observedTeams)
        {
            foreach (var observedTeam in observedTeams)
            {
                AddObservedTeam(observedTeam);
            }
            for (int i = 0; i < fogOfWarRevealer.Count; i++)
            {
                fogOfWarRevealer[i].UpdatePosition();
            }
        }

        public void UpdateFog(List<Revealer> fogOfWarRevealer, float revealSpeed, float coverSpeed)
        {
            // Colours fade from the visibility built on the previous call before this pass resets
            // and rebuilds it, so the colour lags one pass behind.
            ClearFogAndUpdateColors(revealSpeed, coverSpeed);
            foreach (var team in ObservedTeams)
            {
                // Teams without fog see every cell and skip the revealer scan.
                if (TeamsWithoutFog.Contains(team))
                {
                    var tempMapData = teamMapData[team];
                    int iterationMax = tempMapData.Length;
                    for (int i = 0; i < iterationMax; i++)
                    {
                        tempMapData[i].CurrentVisible = true;
                    }
                    continue;
                }
                for (int i = 0; i < fogOfWarRevealer.Count; i++)
                {
                    // Only revealers on a team the game mode counts as allied reveal for this
                    // team.
                    if (GameData.TeamMode.IsAlly(fogOfWarRevealer[i].Team, team) == false)
                    {
                        continue;
                    }
                    // Scaled x and z are floored to a grid column and row; with FogScale 1 and
                    // offset (64, 0, 64), a position (10.6, 0, -5.2) gives column 74, row 58.
                    int revealerX = Mathf.FloorToInt(fogOfWarRevealer[i].ScaledPosition.x);
                    int revealerY = Mathf.FloorToInt(fogOfWarRevealer[i].ScaledPosition.z);

                    RevealFog(teamMapData[team], revealerX, revealerY, fogOfWarRevealer[i].ScaledVisionRange,
                        fogOfWarRevealer[i].ScaledVisionRangeInsideBush, fogOfWarRevealer[i].ScaledVisionRangeAroundBush, fogOfWarRevealer[i].UpVision, false);
                }
            }
        }

        private void ClearFogAndUpdateColors(float revealSpeed, float coverSpeed)
        {
            foreach (var team in ObservedTeams)
            {
                if (teamMapData.ContainsKey(team) == false)
                {
                    continue;
                }

                // Teams without a colour array still get their visibility reset, but nothing is
                // faded.
                teamColorResult.TryGetValue(team, out var tempTeamColors);
                var tempTeamMapData = teamMapData[team];
                for (int i = 0; i < tempTeamMapData.Length; i++)
                {
                    // ByteLerp moves the red byte toward 255 while visible and toward 0 otherwise.
                    if (tempTeamColors != null && tempTeamMapData[i].CurrentVisible)
                    {
                        tempTeamColors[i].r = ByteLerp(tempTeamColors[i].r, COLOR_REVEALED, revealSpeed);
                    }
                    else if (tempTeamColors != null)
                    {
                        tempTeamColors[i].r = ByteLerp(tempTeamColors[i].r, COLOR_HIDDEN, coverSpeed);
                    }
                    // After fading, visibility restarts from the always-visible flag, so flagged
                    // cells stay visible without any revealer.
                    tempTeamMapData[i].CurrentVisible = tempTeamMapData[i].IsAlwaysVisible > 0;
                }
            }
        }

        /// <summary>
        /// Revealers outside the grid reveal nothing; otherwise the revealer's own cell is made
        /// visible and the eight calls cover the eight octants, each with a transform (xX, xY, yX,
        /// yY) mapping octant-local offsets to grid offsets, starting at row 1 with slopes 1 to 0.
        /// </summary>
        private void RevealFog(TeamMapCell[] forTeamMapData, int startX, int startY, float visionRange
            , float visionRangeInsideBush, float visionRangeAroundBush, float upVision, bool isFly)
        {
            if (startX >= levelWidth || startY >= levelHeight || startX < 0 || startY < 0)
            {
                return;
            }
            int coordinate = Mathf.FloorToInt(startY) * levelWidth + Mathf.FloorToInt(startX);
            forTeamMapData[coordinate].CurrentVisible = true;

            CalculateVisionArea(1, 1.0f, 0.0f, 0, 1, -1, 0, coordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            CalculateVisionArea(1, 1.0f, 0.0f, 1, 0, 0, -1, coordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            CalculateVisionArea(1, 1.0f, 0.0f, -1, 0, 0, -1, coordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            CalculateVisionArea(1, 1.0f, 0.0f, 0, -1, -1, 0, coordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            CalculateVisionArea(1, 1.0f, 0.0f, 0, -1, 1, 0, coordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            CalculateVisionArea(1, 1.0f, 0.0f, -1, 0, 0, 1, coordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            CalculateVisionArea(1, 1.0f, 0.0f, 1, 0, 0, 1, coordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            CalculateVisionArea(1, 1.0f, 0.0f, 0, 1, 1, 0, coordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
        }

        /// <summary>
        /// Scans one octant row by row outward from row, keeping only cells between startSlope and
        /// endSlope; when a blocker starts within range it recurses on the next row with the span
        /// narrowed to end at the blocker's right slope, then resumes past the blocker at its left
        /// slope. A closed span (startSlope &lt; endSlope) returns at once.
        /// </summary>
        private void CalculateVisionArea(int row, float startSlope, float endSlope,
        int xX, int xY, int yX, int yY, int startCoordinate, TeamMapCell[] forTeamMapData, int startX, int startY, float visionRange,
            float visionRangeInsideBush, float visionRangeAroundBush, float upVision, bool isFly)
        {
            float newStartSlope = 0.0f;
            if (startSlope < endSlope)
            {
                return;
            }
            bool blocked = false;
            bool visionStandInBush = IsBush(startCoordinate);

            // Standing in a bush switches the whole scan to the around-bush range.
            float currentVisionRange = visionStandInBush ? visionRangeAroundBush : visionRange;

            // The loop also stops after a row that ends still blocked, since the span beyond that
            // blocker was handed to the recursive call.
            for (int i = row; i <= currentVisionRange && !blocked; i++)
            {
                int deltaY = -i;
                float revInverseLeftSlope = 1.0f / (deltaY - SLOPE_SIZE);
                float revInverseRightSlope = 1.0f / (deltaY + SLOPE_SIZE);
                for (int deltaX = -i; deltaX <= 0; deltaX++)
                {
                    // Example on row 1 (deltaY = -1): for deltaX = -1, leftSlope = (-0.3)/(-1.7) ≈
                    // 0.18 and rightSlope = (-1.7)/(-0.3) ≈ 5.67, so with slopes 1 to 0 that cell
                    // is in the span.
                    float leftSlope = (deltaX + SLOPE_SIZE) * revInverseLeftSlope;
                    if (startSlope < leftSlope)
                    {
                        // Cell lies before the start of the visible span; move on along the row.
                        continue;
                    }
                    int x = startX + deltaX * xX + deltaY * xY;
                    int y = startY + deltaX * yX + deltaY * yY;
                    // Computed before the bounds check but used only inside it.
                    int coordinate = Mathf.FloorToInt(y) * levelWidth + Mathf.FloorToInt(x);
                    if(x >= 0 && y >=0 && x < levelWidth && y < levelHeight)
                    {
                        float rightSlope = (deltaX - SLOPE_SIZE) * revInverseRightSlope;
                        if (endSlope > rightSlope)
                        {
                            // Later cells in this row lie past endSlope, so the rest of the row is
                            // skipped.
                            break;
                        }
                        bool currentBush = IsBush(coordinate);
                        // A bush cell never counts as a terrain blocker; isFly, passed as false
                        // from RevealFog, would turn this test off.
                        bool blockedByCurrentHandle = isFly == false && (currentBush == false && IsBlocked(forTeamMapData, coordinate, startCoordinate, upVision));

                        // Ordinary cells are revealed only when unblocked and within the circular
                        // range.
                        if (blockedByCurrentHandle == false && currentBush == false && CompareVisionRange(deltaX, deltaY, currentVisionRange))
                        {
                            forTeamMapData[coordinate].CurrentVisible = true;
                        }

                        bool compareCurrentVisionRange = isFly || CompareVisionRange(deltaX, deltaY, visionRangeInsideBush);
                        if (blockedByCurrentHandle == false && currentBush && visionStandInBush)
                        {
                            // From inside a bush, bush cells are revealed only within the
                            // inside-bush range; cells revealed by other revealers stay visible.
                            forTeamMapData[coordinate].CurrentVisible |= compareCurrentVisionRange;
                        }

                        // A bush blocks when seen from outside it beyond the inside-bush range, or
                        // when the viewer stands in a bush whose height differs from this one by
                        // more than 50.
                        bool blockedByBush = ((currentBush && visionStandInBush == false) && compareCurrentVisionRange == false 
                                              || (visionStandInBush && currentBush && IsDifferentBushes(coordinate, startCoordinate)));
                        // While in shadow, each further blocking cell moves the resume slope to
                        // its left edge; the first open cell ends the shadow and narrows
                        // startSlope to that slope.
                        if (blocked)
                        {
                            if (blockedByCurrentHandle || blockedByBush)
                            {
                                newStartSlope = leftSlope;
                                continue;
                            }
                            blocked = false;
                            startSlope = newStartSlope;
                        }
                        else
                        {
                            // A blocker on a row not below currentVisionRange starts no recursion,
                            // as no further row lies within range.
                            if ((blockedByCurrentHandle || blockedByBush) && (i < currentVisionRange))
                            {
                                blocked = true;
                                CalculateVisionArea(i + 1, startSlope, rightSlope, xX, xY, yX, yY
                                    , startCoordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
                                newStartSlope = leftSlope;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blocked when the cell is a static blocker, the team marks it as blocking vision, or it
        /// rises above the viewer's cell by more than upVision: with a viewer at height 10 and
        /// upVision 20, height 40 blocks (30 &gt; 20) but 30 does not. The byte heights become ints
        /// before subtracting, so a lower cell gives a negative difference.
        /// </summary>
        private bool IsBlocked(TeamMapCell[] forTeamMapData, int coordinate, int startCoordinate, float upVision)
        {
            if (MapData[coordinate].IsBlocker)
            {
                return true;
            }
            if (forTeamMapData[coordinate].IsBlockVision > 0)
            {
                return true;
            }
            if (MapData[coordinate].Height - MapData[startCoordinate].Height > upVision)
            {
                return true;
            }
            return false;
        }

        private bool IsBush(int coordinate)
        {
            return MapData[coordinate].BushHeight > 0;
        }

        private bool IsSameBushes(int coordinate, int otherCooordinate)
        {
            return MapData[coordinate].BushHeight == MapData[otherCooordinate].BushHeight;
        }

        private bool IsDifferentBushes(int coordinate, int otherCooordinate)
        {
            return (System.Math.Abs(MapData[coordinate].BushHeight - MapData[otherCooordinate].BushHeight) > BUSHES_COMPARE_DELTA);
        }

        /// <summary>
        /// Circular range test on squared distance; offsets (-3, -4) with range 5 give 25 ≤ 25,
        /// inside.
        /// </summary>
        private bool CompareVisionRange(int dx, int dy, float visionRange)
        {
            dx = Mathf.Abs(dx);
            dy = Mathf.Abs(dy);
            return dx * dx + dy * dy <= visionRange * visionRange;
        }

        /// <summary>
        /// Steps from a toward b by t clamped to 0–1 and truncates to a byte: a = 0, b = 255, t =
        /// 0.2 gives 51, and any t of 1 or more jumps straight to b.
        /// </summary>
        private byte ByteLerp(byte a, byte b, float t)
        {
            return (byte)(a + (b - a) * Mathf.Clamp01(t));
        }
    }
}
