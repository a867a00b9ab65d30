/*
 * Holds an editor-painted fog grid as one flat Color array of Width×Height cells, indexed as
 * column + row×Width, where red marks static blockers, green level height, blue bushes, and red
 * plus blue together mark a dynamic area. While ShowGrid is on, OnDrawGizmos takes Width and
 * Height from the sibling FogOfWarManager, draws every stored cell and a brush preview, and paints
 * the brush into Pixels when Point and RealtimePoint fall on the same cell. The channel helpers
 * set or clear only the chosen area type's channels, so painting one layer keeps the others.
 * Changing CurrentArea moves the dynamic-area mark from the old area's cells to the new one's.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.FogOfWar
{
    public partial class FogOfWarGridSettings : MonoBehaviour
    {
        public static bool EditMode;

        [HideInInspector]
        public Color[] Pixels;

        /// <summary>
        /// Fresh cells start with every colour channel at zero and half alpha.
        /// </summary>
        [HideInInspector]
        public readonly Color DefaultColor = new Color(0, 0, 0, 0.5f);

        [HideInInspector]
        public byte ColorIntensive = 0;

        [HideInInspector]
        public int Width;

        [HideInInspector]
        public int Height;
        
        [HideInInspector] 
        private FogOfWarDynamicAreaConfig currentArea;

        public int BrushSize;
        public FogOfWarAreas CurrentOfWarArea;
        public bool ClearingMode;
        public bool ShowGrid;

        /// <summary>
        /// Maps the 0–255 ColorIntensive byte onto the 0–1 float channel range; for example 128
        /// becomes about 0.502.
        /// </summary>
        private float ColorIntensiveInternal => ColorIntensive / 255f;
        public FogOfWarDynamicAreaConfig CurrentArea
        {
            get => currentArea;
            set
            {
                // CurentAreaChanged runs before the field is assigned, so it still reads the
                // outgoing area from currentArea and can clear its cells; assigning first would
                // leave the old area's cells marked. Setting the same area again changes nothing.
                if (currentArea != value)
                {
                    CurentAreaChanged(value);
                }
                currentArea = value;
            }
        }

        /// <summary>
        /// Looks the manager up with GetComponent on each access, so a FogOfWarManager must sit on
        /// the same GameObject for any code here that reads grid size or scale.
        /// </summary>
        public FogOfWarManager fogOfWarManager => GetComponent<FogOfWarManager>();
        /// <summary>
        /// True only when the buffer matches the current Width×Height, the size the drawing and
        /// brush code index by.
        /// </summary>
        public bool HasGridData => Pixels != null && Pixels.Length == (Width * Height);

        [UsedImplicitly]
        private void Reset()
        {
            // Unity calls Reset when the component is added or reset from the Inspector; this
            // returns the transform to the origin with identity rotation and unit scale, and
            // OnDrawGizmos multiplies that transform into every drawn cell.
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        [UsedImplicitly]
        private void OnDrawGizmos()
        {
            if (!ShowGrid)
            {
                return;
            }
            // Clamps BrushSize before it sets the brush extent below.
            BrushBlocker();
            float FogScale = fogOfWarManager.FogScale;
            // Width and Height are refreshed from the manager on every draw, so Pixels must
            // already hold LevelWidth×LevelHeight entries (see ClearGridData) or Pixels[counter]
            // goes out of range.
            Width = fogOfWarManager.LevelWidth;
            Height = fogOfWarManager.LevelHeight;
            Vector3 offsetToGridCenter = fogOfWarManager.CalculateScaledOffset();
            Gizmos.matrix = transform.localToWorldMatrix;
            // Converts Point to a grid cell: world coordinate times FogScale plus the half-level
            // offset, floored. With the object at the origin, a 128×128 level and FogScale 1 the
            // offset is (64, 0, 64), so Point (0, 0, 0) lands on column 64, row 64, flat index 64
            // + 64×128 = 8256.
            int X = Mathf.FloorToInt(Point.x * FogScale + offsetToGridCenter.x);
            int Z = Mathf.FloorToInt(Point.z * FogScale + offsetToGridCenter.z);
            int editorDrawStartGridPoint = X + Z * Width;
            // Same conversion for RealtimePoint; the brush preview follows this cell, while
            // painting happens only when it equals the Point cell.
            int realDrawStartPoint = Mathf.FloorToInt(RealtimePoint.x * FogScale + offsetToGridCenter.x) + Mathf.FloorToInt(RealtimePoint.z * FogScale + offsetToGridCenter.z) * Width;
            // Starts at -1 because it is incremented before first use, so the first cell visited
            // has index 0.
            int counter = -1;
            // maxX and maxZ hold the last row and last column covered by the brush, so stored
            // cells under the preview are not drawn over it.
            int maxX = 0, maxZ = 0;
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(RealtimePoint, 1);
            drawOffcet = transform.position - offsetToGridCenter / FogScale;
            // The scan runs x over Height and z over Width in step with a running counter, so
            // counter follows the same flattened order as the indices above.
            for (int x = 0; x < Height; x++)
            {
                // Once the scan passes the brush's last row, both bounds go back to zero and later
                // rows are drawn from stored colours again.
                if (x > maxX)
                {
                    maxZ = 0;
                    maxX = 0;
                }
                for (int z = 0; z < Width; z++)
                {
                    counter++;
                    if (counter == realDrawStartPoint)
                    {
                        // Arguments are passed as (column, row); DrawBrush treats its first
                        // parameter as the horizontal grid axis.
                        DrawBrush(z,x);
                        // Example: with BrushSize 3 and the brush at row 10, column 20, rows 10–12
                        // and columns 20–22 are left to the brush preview.
                        maxX = x + BrushSize - 1;
                        maxZ = z + BrushSize - 1;
                        if (counter == editorDrawStartGridPoint)
                        {
                            // Paints the brush into Pixels only when the editor cell and the
                            // realtime cell coincide, and does so again on each gizmo redraw while
                            // they stay equal.
                            SetToBrushPixels(counter);  
                        }
                    }
                    // Cells right of the brush columns are drawn with their stored colour,
                    // filtered to the current area's channel.
                    if (z > maxZ)
                    {
                        Gizmos.color = GetColor(CurrentOfWarArea, Pixels[counter]);
                        Gizmos.DrawCube(new Vector3(z / FogScale, 1, x / FogScale) + drawOffcet, Vector3.one / FogScale);
                        continue;
                    }
                    // Cells left of the brush columns are drawn only while maxZ is nonzero; cells
                    // inside the brush columns on brush rows take neither branch and show only the
                    // preview.
                    if (z < maxZ - BrushSize + 1 && maxZ != 0)
                    {
                        Gizmos.color = GetColor(CurrentOfWarArea, Pixels[counter]);
                        Gizmos.DrawCube(new Vector3(z / FogScale, 1, x / FogScale) + drawOffcet, Vector3.one / FogScale);
                    }
                    Gizmos.color = Color.white;
                }
            }
        }
        
        /// <summary>
        /// Resizes the buffer to the manager's current level size and fills every cell with
        /// DefaultColor, discarding all painted channels.
        /// </summary>
        public void ClearGridData()
        {
            Width = fogOfWarManager.LevelWidth;
            Height = fogOfWarManager.LevelHeight;
            Pixels = new Color[Width * Height];
            for (int i = 0; i < Pixels.Length; i++)
            {
                Pixels[i] = DefaultColor;
            }
        }

        /// <summary>
        /// Returns flat cell indices, not coordinate pairs; an index converts back as column = i %
        /// Width, row = i / Width.
        /// </summary>
        public int[] GetAreaCoordinates()
        {
            List<int> coordinates = new List<int>();
            for (int i = 0; i < Pixels.Length; i++)
            {
                // The DynamicAreas export collects cells whose red and blue channels are both
                // above half. Any other area type returns an empty array.
                if (CurrentOfWarArea == FogOfWarAreas.DynamicAreas && Pixels[i].b > 0.5f && Pixels[i].r > 0.5f)
                {
                    coordinates.Add(i);
                }
            }
            return coordinates.ToArray();
        }

        public void SaveFogGrid()
        {

        }

        /// <summary>
        /// Keeps BrushSize between 1 and Width.
        /// </summary>
        private void BrushBlocker()
        {
            if (BrushSize > Width)
            {
                BrushSize = Width;
                return;
            }
            if (BrushSize < 1)
            {
                BrushSize = 1;
            }
        }

        private void CurentAreaChanged(FogOfWarDynamicAreaConfig fogOfWarDynamic)
        {
            // Clears the DynamicAreas channels on the old area's cells first, so only the new
            // area's cells stay marked and the other cells keep their blockers and bushes.
            int[] oldCoordinates = currentArea?.GetCoordinates();
            // The null check in the loop condition covers both having no previous area and a
            // previous area with no coordinates.
            for (int i = 0; oldCoordinates != null && i < oldCoordinates.Length; i++)
            {
                SetToPixels(oldCoordinates[i], FogOfWarAreas.DynamicAreas, false);
            }
            if (fogOfWarDynamic == null)
            {
                return;
            }
            int[] coordinates = fogOfWarDynamic.GetCoordinates();
            if (coordinates == null)
            {
                return;
            }
            for (int i = 0; i < coordinates.Length; i++)
            {
                // Paints the new area's cells into the DynamicAreas channels.
                SetToPixels(coordinates[i], FogOfWarAreas.DynamicAreas, true);
            }
        }

        private void SetToPixels(int coordinate, FogOfWarAreas areaType, bool active)
        {
            // Out-of-range indices from an area config are ignored instead of throwing.
            if (coordinate >= Pixels.Length || coordinate < 0)
            {
                return;
            }
            var color = active
                ? GetChannelColor(areaType, Pixels[coordinate])
                : GetClearingChannel(areaType, Pixels[coordinate]);

            Pixels[coordinate] = color;
        }

        private void SetToBrushPixels(int coordinate)
        {
            // Paints a BrushSize×BrushSize square whose top-left cell is the given flat index,
            // setting or clearing the current area's channel by ClearingMode. With Width 128 and
            // BrushSize 3, index 130 covers 130–132, 258–260 and 386–388; starting at column 126,
            // the third cell of each row would reach column 128 and is skipped.
            int startCounter = coordinate;
            Gizmos.color = GetAreaColor(CurrentOfWarArea);
            for (int z = 0; z < BrushSize; z++)
            {
                // Each brush row moves one full grid row forward in the flat array; cells past
                // the end of a grid row are skipped below.
                coordinate = startCounter + Width * z;
                for (int x = 0; x < BrushSize; x++)
                {
                    // Brush cells past either end of the buffer or the grid row are skipped.
                    if (coordinate < Pixels.Length && coordinate >= 0 && (startCounter % Width) + x < Width)
                    {
                        Color resultColor = ClearingMode
                            ? GetClearingChannel(CurrentOfWarArea, Pixels[coordinate])
                            : GetChannelColor(CurrentOfWarArea, Pixels[coordinate]);
                        Pixels[coordinate] = resultColor;
                    }
                    coordinate++;
                }
            }
        }

        /// <summary>
        /// Draws the preview as BrushSize×BrushSize cubes starting at grid cell (x, z); dividing by
        /// FogScale turns grid units back into local units, and drawOffcet shifts cell 0 back by
        /// the half-level offset.
        /// </summary>
        private void DrawBrush(int x, int z)
        {
            Gizmos.color = GetAreaColor(CurrentOfWarArea);
            float FogScale = fogOfWarManager.FogScale;
            for (int j = 0; j < BrushSize; j++)
            {
                for (int k = 0; k < BrushSize; k++)
                {
                    Gizmos.DrawCube(new Vector3(((x + j) / FogScale), 1, ((z + k)) / FogScale) + drawOffcet,
                        Vector3.one / FogScale);
                }
            }
        }

        /// <summary>
        /// Builds the display colour for a stored cell, keeping only the channel or channels of the
        /// shown area type; an unknown enum value throws.
        /// </summary>
        private Color GetColor(FogOfWarAreas area, Color inputColor)
        {
            switch (area)
            {
                case FogOfWarAreas.StaticBlockers:
                    return new Color(inputColor.r, 0, 0, 0.5f);
                case FogOfWarAreas.LevelHeight:
                    return new Color(0, inputColor.g, 0, 0.5f);
                case FogOfWarAreas.Bushes:
                    return new Color(0, 0, inputColor.b, 0.75f);
                case FogOfWarAreas.DynamicAreas:
                    return new Color(inputColor.r, 0, inputColor.b, 0.5f);
                default:
                    throw new Exception("Type " + area + " not found");
            }
        }

        /// <summary>
        /// Solid colour for the brush preview; the height and bush layers preview the current
        /// ColorIntensive value.
        /// </summary>
        private Color GetAreaColor(FogOfWarAreas area)
        {
            switch (area)
            {
                case FogOfWarAreas.StaticBlockers:
                    return Color.red;
                case FogOfWarAreas.LevelHeight:
                    return new Color(0, ColorIntensiveInternal, 0, 1f);
                case FogOfWarAreas.Bushes:
                    return new Color(0, 0, ColorIntensiveInternal, 1f);
                case FogOfWarAreas.DynamicAreas:
                    return Color.magenta;
                default:
                    throw new Exception("Type " + area + " not found");
            }
        }


        /// <summary>
        /// Writes the area's value into its own channel and keeps the others: blockers set red to
        /// 1, height and bushes copy ColorIntensive into green or blue, dynamic areas set red and
        /// blue to 1.
        /// </summary>
        private Color GetChannelColor(FogOfWarAreas area, Color inputColor)
        {
            switch (area)
            {
                case FogOfWarAreas.StaticBlockers:          
                    return new Color(1, inputColor.g, inputColor.b, 0.5f);
                case FogOfWarAreas.LevelHeight:
                    return new Color(inputColor.r, ColorIntensiveInternal, inputColor.b, 0.5f);
                case FogOfWarAreas.Bushes:
                    return new Color(inputColor.r, inputColor.g, ColorIntensiveInternal, 0.75f);
                case FogOfWarAreas.DynamicAreas:
                    return new Color(1, inputColor.g, 1, 0.5f);
                default:
                    throw new Exception("Type "+area+" not found");
            }
        }
        
        /// <summary>
        /// Zeroes the channels GetChannelColor sets for the same area type and keeps the rest; for
        /// DynamicAreas that means both red and blue.
        /// </summary>
        private Color GetClearingChannel(FogOfWarAreas area, Color inputColor)
        {
            switch (area)
            {
                case FogOfWarAreas.StaticBlockers:
                    return new Color(0, inputColor.g, inputColor.b, 0.5f);
                case FogOfWarAreas.LevelHeight:
                    return new Color(inputColor.r, 0, inputColor.b, 0.5f);
                case FogOfWarAreas.Bushes:
                    return new Color(inputColor.r, inputColor.g, 0, 0.75f);
                case FogOfWarAreas.DynamicAreas:
                    return new Color(0, inputColor.g, 0, 0.5f);
                default:
                    throw new Exception("Type "+area+" not found");
            }
        }
    }
}
