/*
 * Serializable respawn settings for one match type: a name, the match type, a base respawn time
 * that defaults to 1, and a list of additive coefficient entries.
 */
using Core.GameLogic.GameObjects;
using Core.Matchmaking;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic.Aspects.Respawn
{
    [Serializable]
    public class ModeRespawnConfig
    {
        public string Name;
        [SerializeField] public MatchType MatchType;
        [SerializeField] public float BaseRespawnTime = 1f;
        [SerializeField] public List<UserRespawnAdditiveCoefficient> userRespawnAdditiveTimesConfigs = new List<UserRespawnAdditiveCoefficient>();
    }
}
