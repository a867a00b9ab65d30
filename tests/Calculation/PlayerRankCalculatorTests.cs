/*
 * Checks PlayerRankCalculator's rank encoding, where a rank is level times 1000 plus stars, along
 * with how many stars each level holds, how a win adds a star or rolls over, and how a rank is
 * generated for a level.
 */
using Calculation;
using Xunit;

namespace Game.Tests.Calculation
{
    public class PlayerRankCalculatorTests
    {
        /// <summary>
        /// From the data: level -1 holds 2 stars, levels 0 to 2 hold 3, levels 3 to 5 hold 4, and
        /// level 6 and above hold 5.
        /// </summary>
        [Theory]
        [InlineData(-1, 2)]
        [InlineData(0, 3)]
        [InlineData(2, 3)]
        [InlineData(3, 4)]
        [InlineData(5, 4)]
        [InlineData(6, 5)]
        [InlineData(20, 5)]
        public void StarsByLevel(int level, int stars)
        {
            Assert.Equal(stars, PlayerRankCalculator.GetStarsForRank(level));
        }

        [Theory]
        [InlineData(2002, 2003)] // a star is added below the level's count
        [InlineData(2003, 3000)] // full level 2 (3 stars) rolls over to level 3 with none
        [InlineData(3003, 3004)] // level 3 holds 4 stars
        [InlineData(5004, 6000)]
        [InlineData(6004, 6005)]
        [InlineData(6005, 7000)]
        public void WinAddsAStarThenRollsOver(int rank, int next)
        {
            Assert.Equal(next, PlayerRankCalculator.IncreaseRank(rank));
        }

        /// <summary>
        /// GenerateRank gives a level with every star filled: 4 gives 4004, and 1 gives 1003.
        /// </summary>
        [Fact]
        public void GeneratedRankIsLevelAtFullStars()
        {
            Assert.Equal(4004, PlayerRankCalculator.GenerateRank(4));
            Assert.Equal(1000 + 3, PlayerRankCalculator.GenerateRank(1));
            // One more win on 4004 rolls over to level 5 with no stars.
            Assert.Equal(5000, PlayerRankCalculator.IncreaseRank(PlayerRankCalculator.GenerateRank(4)));
        }
    }
}
