/*
 * Caps on how often in-game popups show on DM and CP maps; both stay zero when absent from the
 * data.
 */
using System;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using Debug = Core.Debug;

namespace Core.PlayFab.Structures
{
    [Serializable]
    public class InGamePopupsSettings
    {
        public int ShowsMaxCountMapDM = 0;
        public int ShowsMaxCountMapCP = 0;
    }
}
