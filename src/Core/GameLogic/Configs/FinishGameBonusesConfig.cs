/*
 * Rewards config for finished matches. GetTotalDetails turns the mode's details bank into a
 * rank-scaled total. GetDetailsMatchBonuses splits that total into a damage share plus a win or
 * lose bonus. Each bonus method then multiplies that base by its own coefficient and truncates to
 * int. Experience limits and coefficients are stored alongside.
 */
using System;
using Core.Matchmaking;
using UnityEngine;

namespace Core.GameLogic.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "FinishGameBonusesConfig", menuName = "Configs/OtherConfigs/FinishGameBonusesConfig")]
    public class FinishGameBonusesConfig : ScriptableObject
    {
        [SerializeField]
        [Header("Limits")]
        public int MinExperience;

        [SerializeField]
        public int MaxExperience;

        [SerializeField]
        [Header("Match bonuses")]
        public int WinMatchExperience;
        [SerializeField]
        public int LoseMatchExperience;
        [SerializeField]
        [Header("Premium coefficients")]
        public float PremiumExpCoefficient;
        [SerializeField]
        public float PremiumDetailsCoefficient;

        [SerializeField]
        [Header("Best player coefficients")]
        public float BestPlayerExpCoefficient;
        [SerializeField]
        public float BestPlayerDetailsCoefficient;

        [SerializeField]
        [Header("Friend match coefficients")]
        public float FriendMatchExpCoefficient;
        [SerializeField]
        public float FriendMatchDetailsCoefficient;

        [SerializeField]
        [Header("Advertisement coefficients")]
        public float AdsExpCoefficient;
        [SerializeField]
        public float AdsDetailsCoefficientWin;
        [SerializeField]
        public float AdsDetailsCoefficientLose;

        [SerializeField]
        [Header("First match coefficients")]
        public float FirstMatchExpCoefficient;
        [SerializeField]
        public float FirstMatchDetailsCoefficient;
        
        [SerializeField]
        [Header("Custom Game coefficients")]
        public float CustomGameExpCoefficient;
        [SerializeField]
        public float CustomGameDetailsCoefficient;
        
        [SerializeField]
        [Header("CoefficientForDamage")]
        public float CoefficientForDeathMatch;
        [SerializeField]
        public float CoefficientForCaptured;

        [SerializeField] [Header("TotalBank")]
        public int TotalBankDetailsForDeathMatch;
        [SerializeField]
        public int TotalBankDetailsForCaptured;

        /// <summary>
        /// Example: a total of 1000 with percentDamage 0.25 gives 250. A death match win adds 1000
        /// × 0.3 / 6 = 50, for 300. A captured win adds 37.5, which truncates to 37, and a death
        /// match loss adds 33.
        /// </summary>
        public int GetDetailsMatchBonuses(int rang, float percentDamage, MatchType matchType, bool winTeam) 
        {
            var totalDetails = GetTotalDetails(rang, matchType);
            var finalDetails = (int) (totalDetails * percentDamage);
            var percentDetails = (int) ((winTeam) ? 
                totalDetails * 0.3 / ((matchType == MatchType.Captured) ? 8 : 6) : 
                totalDetails * 0.2 / ((matchType == MatchType.Captured) ? 8 : 6));
            return finalDetails + percentDetails;
        }

        /// <summary>
        /// Picks the win or lose ads coefficient, then scales the match base. Example: a base of
        /// 300 × 1.2 = 360.
        /// </summary>
        public int GetGetailsAds(int rang, float percentDamage, MatchType matchType, bool winTeam)
        {
            var detailsMatchBonuses = GetDetailsMatchBonuses(rang, percentDamage, matchType, winTeam);
            float coefficient = winTeam ? AdsDetailsCoefficientWin : AdsDetailsCoefficientLose;
            return (int)(detailsMatchBonuses * coefficient);
        }
        /// <summary>
        /// All five methods from here on recompute the base and multiply it by their coefficient,
        /// truncating toward zero. Example: a base of 300 × 1.5 = 450.
        /// </summary>
        public int GetDetailsBestPlayer(int rang, float percentDamage, MatchType matchType, bool winTeam)
        {
            var detailsMatchBonuses = GetDetailsMatchBonuses(rang, percentDamage, matchType, winTeam);
            return (int)(detailsMatchBonuses * BestPlayerDetailsCoefficient);
        }
        
        public int GetDetailsFirstMatch(int rang, float percentDamage, MatchType matchType, bool winTeam)
        {
            var detailsMatchBonuses = GetDetailsMatchBonuses(rang, percentDamage, matchType, winTeam);
            return (int)(detailsMatchBonuses * FirstMatchDetailsCoefficient);
        }
        
        public int GetDetailsFriendMatch(int rang, float percentDamage, MatchType matchType, bool winTeam)
        {
            var detailsMatchBonuses = GetDetailsMatchBonuses(rang, percentDamage, matchType, winTeam);
            return (int)(detailsMatchBonuses * FriendMatchDetailsCoefficient);
        }
        
        public int GetDetailsPremium(int rang, float percentDamage, MatchType matchType, bool winTeam)
        {
            var detailsMatchBonuses = GetDetailsMatchBonuses(rang, percentDamage, matchType, winTeam);
            return (int)(detailsMatchBonuses * PremiumDetailsCoefficient);
        }
        
        public int GetDetailsCustomGame(int rang, float percentDamage, MatchType matchType, bool winTeam)
        {
            var detailsMatchBonuses = GetDetailsMatchBonuses(rang, percentDamage, matchType, winTeam);
            return (int)(detailsMatchBonuses * CustomGameDetailsCoefficient);
        }

        /// <summary>
        /// The exponent is 1 + (rang - 1) × (coefficientForMatch - 1) / 25. Example: a bank of 100
        /// with a coefficient of 1.5 gives 100 at rank 1 and 100^1.5 = 1000 at rank 26.
        /// </summary>
        private float GetTotalDetails(int rang, MatchType matchType)
        {
            var total = matchType == MatchType.Captured ? TotalBankDetailsForCaptured : TotalBankDetailsForDeathMatch;
            var coefficientForMatch = matchType == MatchType.Captured ? CoefficientForCaptured : CoefficientForDeathMatch;
            // Integer 50 / 2 = 25, and the division below is float because coefficientForMatch is
            // a float.
            var charth = 50 / 2;
            var coefficient = 1 + (rang - 1) * (coefficientForMatch - 1) / charth;
            // Math.Pow returns a double, which is truncated to int and then widened back to float.
            return (int)Math.Pow(total, coefficient);
        }
    }
}
