using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic.SessionFinisher
{
    /// <summary>
    /// The bonuses of a finished match, in the order they are shown. Tokens are paid out of the
    /// user's banks, so the "from bank" totals are the tokens capped by what the banks hold. The
    /// last container made is the one a bonus marks itself received in.
    /// </summary>
    public class FinishGameBonusesContainer : List<FinishGameBonus>
    {
        private static FinishGameBonusesContainer current;

        private readonly int fightTokensBank;
        private readonly int victoryTokensBank;

        public FinishGameBonusesContainer(IEnumerable<FinishGameBonus> bonuses, int fightTokensBank, int victoryTokensBank)
            : base(bonuses)
        {
            this.fightTokensBank = fightTokensBank;
            this.victoryTokensBank = victoryTokensBank;
            current = this;
        }

        public int TotalExperience => Sum(bonus => bonus.Experience);
        public int TotalFightTokens => Sum(bonus => bonus.FightTokens);
        public int TotalVictoryTokens => Sum(bonus => bonus.VictoryTokens);

        public int TotalFightTokensFromBank => Mathf.Min(TotalFightTokens, fightTokensBank);
        public int TotalVictoryTokensFromBank => Mathf.Min(TotalVictoryTokens, victoryTokensBank);

        public bool ContainsAdsBonus => Exists(bonus => bonus.IsAdvertisementBonus);

        public void RemoveAdsBonus()
        {
            RemoveAll(bonus => bonus.IsAdvertisementBonus);
        }

        /// <summary>
        /// Marks the first not yet received bonus of the same type in the current container.
        /// </summary>
        public static void SetIsReceived(FinishGameBonus bonus)
        {
            if (current == null)
                return;

            var index = current.FindIndex(item => item.BonusType == bonus.BonusType && !item.Received);
            if (index < 0)
                return;

            var received = current[index];
            received.Received = true;
            current[index] = received;
        }

        private int Sum(System.Func<FinishGameBonus, int> value)
        {
            var sum = 0;
            foreach (var bonus in this)
            {
                sum += value(bonus);
            }

            return sum;
        }
    }
}
