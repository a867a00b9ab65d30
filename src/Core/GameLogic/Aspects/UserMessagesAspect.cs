/*
 * Aspect implementing IUserMessagesAspect with no state and an empty Release.
 */
namespace Core.GameLogic.Aspects
{
    public class UserMessagesAspect : BaseAspect, IUserMessagesAspect
    {
        #region IReleasable

        public override void Release()
        {
        }

        #endregion
    }
}
