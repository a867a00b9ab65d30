/*
 * Static holder of end-of-game results read by the result screen. RegisterBonuses stores the
 * bonuses and the level-up flag, and RegisterBanks copies the token bank values and logs them. The
 * Total properties read through the registered bonuses, so RegisterBonuses must run before any of
 * them is read. All values stay until the next registration or assignment overwrites them.
 */
using Core.GameLogic.SessionFinisher;
using System.Collections.Generic;

namespace UI.ResultScreen
{
    public static class FinishGameInfoContainer
    {
        public static bool LevelUp { get; private set; }

        private static FinishGameBonusesContainer bonusesContainer;

        public static int VictoryTokensBank, FightTokensBank;

        public static FinishGameBonusesContainer Bonuses { get { return bonusesContainer; } }

        public static int TotalExperience { get { return bonusesContainer.TotalExperience; } }
        public static int TotalFightTokens { get { return bonusesContainer.TotalFightTokens; } }
        public static int TotalFightTokensFromBank { get { return bonusesContainer.TotalFightTokensFromBank; } }
        public static int TotalVictoryTokensFromBank { get { return bonusesContainer.TotalVictoryTokensFromBank; } }
        public static int TotalVictoryTokens { get { return bonusesContainer.TotalVictoryTokens; } }


        public static void RegisterBonuses(FinishGameBonusesContainer bonuses, bool levelUp)
        {
            bonusesContainer = bonuses;
            LevelUp = levelUp;
        }

        public static void RegisterBanks(FinishGameData finishGameData)
        {
            VictoryTokensBank = finishGameData.VictoryTokensBank;
            // The battle token bank value from the finish data is stored as FightTokensBank.
            FightTokensBank = finishGameData.BattleTokensBank;
            Core.Debug.Log($"VictoryTokensBank {VictoryTokensBank}");
            Core.Debug.Log($"BattlesTokensBank {FightTokensBank}");
        }

        public static List<int> GuestOnlyCheckedLevels { get; set; }
        public static int ChangeNameLevel { get; set; }

        public static bool LevelUpFopShowPopup { get; set; }
    }
}
