/*
 * A UIGetter for UIRankHandler that adds no members of its own.
 */
using Assets.Scripts.UI.ResultScreen;

namespace UI.UGUI
{
    public class RankGetter : UIGetter<UIRankHandler>
    {
    }
}
