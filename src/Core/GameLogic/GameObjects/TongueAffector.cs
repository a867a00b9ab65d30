/*
 * Affector typed by TongueAffectorConfig whose start, update and dispose hooks are all empty.
 */
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    public class TongueAffector : BaseAffector<TongueAffectorConfig>
    {
        public TongueAffector(TongueAffectorConfig config) : base(config)
        {

        }

        protected override void CustomStart()
        {

        }

        protected override void CustomUpdate()
        {

        }

        protected override void CustomDispose()
        {

        }
    }
}
