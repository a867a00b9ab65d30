/*
 * A marker aspect with no state; releasing it does nothing.
 */
using Core.GameLogic.Aspects;

namespace Scripts.Core.GameLogic.Aspects
{
    public class QuestElementAspect : BaseAspect, IQuestElementAspect
    {
        public override void Release()
        {
        }
    }
}
