namespace UnityEngine.UI.Extensions
{
    [System.Serializable]
    public partial struct Vector3_Array2D
    {
        /// <summary>
        /// overload the indexer operator
        /// </summary>
        /// <param name="_idx">index as integer</param>
        /// <returns>returns the value at the index stored as a 1D array</returns>
        public Vector3 this[int _idx]
        {
            // Reads one cell of the 2D grid through its flat index.
            get
            {
                return array[_idx];
            }
            // Writes through the same flat index; out-of-range indices throw from the array.
            set
            {
                array[_idx] = value;
            }
        }
    }
}
