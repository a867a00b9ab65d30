/*
 * Concrete bonus aspect with the BaseAspect lifecycle and a Release that does nothing.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Morphing;

namespace Core.GameLogic.Aspects
{
    public class BaseBonusAspect : BaseAspect, IBonusAspect
    {
        public override void Release()
        {
        }
    }
}
