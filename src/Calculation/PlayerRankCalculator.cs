/*
 * Ranks are packed as level * 1000 + stars, and GetStarsForRank gives each level's star cap: 5
 * from level 6 up, 4 for levels 3 to 5, 3 for levels 0 to 2, and 2 below zero.
 */
namespace Calculation
{
    public static class PlayerRankCalculator
    {
        /// <summary>
        /// Adds one star, or moves to the next level at zero stars once the cap is passed; for
        /// example 2002 becomes 2003, and 2003 (level 2, cap 3) becomes 3000.
        /// </summary>
        public static int IncreaseRank(int rank)
        {
            int currentRankLevel =  rank % 1000;
            int currentRankLevel0 =  rank / 1000;
            int starsForRank = GetStarsForRank(currentRankLevel0);
                
            if(currentRankLevel+1 <= starsForRank)
            {
                rank++;
            }
            else
            {
                rank = (currentRankLevel0+1) * 1000;
            }
            
            return rank;
        }

        public static int GenerateRank(int level)
        {
            return level * 1000 + GetStarsForRank(level);
        }

        public static int GetStarsForRank(int rank)
        {
            if (rank >= 6)
            {
                return 5;
            }
            else if (rank >= 3)
            {
                return 4;
            }
            else if (rank >= 0) 
            {
                return 3;
            }
            else
            {
                return 2;
            }
        }
    }
}
