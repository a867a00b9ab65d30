/*
 * Lists the levels at which characters were granted; the count treats a missing array as zero
 * grants.
 */
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using Debug = Core.Debug;

namespace Core.PlayFab.Structures
{
    public class CharacterGrantInfo
    {
        /// <summary>
        /// Each entry stands for one grant, so the count is the array length.
        /// </summary>
        public int[] grantedOnLevels;

        public int CountOfGrantedCharacters
        {
            get
            {
                return grantedOnLevels?.Length ?? 0;
            }
        }
    }
}
