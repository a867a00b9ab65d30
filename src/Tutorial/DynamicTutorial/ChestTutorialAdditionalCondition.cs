/*
 * Passes only when the chests controller exists, has at least one chest, and its first chest's
 * currentCount is nonzero. The checks short-circuit in order, so index 0 is never read from a null
 * or empty array.
 */
using Core.Shared.ChestsAndTokens;

namespace Tutorial.DynamicTutorial
{
    public class ChestTutorialAdditionalCondition : DynamicTutorialAdditionalCondition
    {
        public override bool IsAbleEnter()
        {
            if (TokensChestsController.Instance?.usersChests == null ||
                 TokensChestsController.Instance.usersChests.Length == 0 ||
                 TokensChestsController.Instance.usersChests[0].currentCount == 0)
            {
                return false;
            }

            return true;
        }
    }
}
