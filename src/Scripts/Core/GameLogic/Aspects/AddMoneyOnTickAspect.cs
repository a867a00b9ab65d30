/*
 * An aspect that reads an AddMoneyPerTickAspectConfig and holds a next-payout time; releasing it
 * does nothing.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;

namespace Scripts.Core.GameLogic.Aspects
{
    public class AddMoneyOnTickAspect : BaseAspect, IMoneyAdderPerTick
    {
        private AddMoneyPerTickAspectConfig Config => GetConfig<AddMoneyPerTickAspectConfig>();

        private float nextGiveMoneyTime;

        public override void Release()
        {

        }
    }
}
