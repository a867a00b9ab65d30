using System;
using Core.Matchmaking;

namespace Core.ScenesManagment
{
    /// <summary>
    /// Scenes loaded together: the first one replaces what was loaded, the others are added to it.
    /// A battle set lists the match types it is played in.
    /// </summary>
    [Serializable]
    public class ScenesSet
    {
        public SceneType SceneType;
        public string[] Scenes = new string[0];
        public MatchType[] MatchTypes = new MatchType[0];
    }
}
