/*
 * Map handler for the water defence mode that also holds a serialized array of capture point info
 * indicators.
 */
using Core;
using Core.GameLogic.GameModes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class GameResultsMapHandlerWaterDefence : GameResultsMapHandler
    {
        [SerializeField]
        GameResultsCPInfoHandler[] cpIndicators;
    }
}
