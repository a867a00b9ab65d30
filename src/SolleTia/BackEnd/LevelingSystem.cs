using System.Collections.Generic;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// The player levels' experience from title data ("LevelsExperience"): Levels[i] is what level
    /// i takes, so there are Levels.Count levels. Empty until title data arrives.
    /// </summary>
    public static class LevelingSystem
    {
        public const string TITLE_DATA_KEY = "LevelsExperience";

        public static List<int> Levels { get; private set; } = new List<int>();

        public static void UpdateLevels()
        {
            Levels = PlayFabTitleDataCtrl.GetTitleDataValue<List<int>>(TITLE_DATA_KEY) ?? new List<int>();
        }
    }
}
