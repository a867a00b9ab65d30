/*
 * Contract with OnTake and OnRelease hooks for objects kept in a pool.
 */
namespace Assets.Scripts.UI.Common
{
    public interface IPoolObject
    {
        void OnTake();
        void OnRelease();
    }
}
