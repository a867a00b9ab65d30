/*
 * Three mini-map indicator colors: player, ally and enemy team.
 */
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public enum IndicatorTeamColorType
    {
        TeamColorPlayer,
        TeamColorAlly,
        TeamColorEnemy
    }
}
