/*
 * Kinds of card back: the default, or one of three season-reward variants.
 */
namespace UI.UGUI
{
    public enum CardBackType
    {
        DefaultCard,
        SeasonRewardDefaultCard,
        SeasonRewardRandomCard,
        SeasonRewardUniqueCard
    }
}
