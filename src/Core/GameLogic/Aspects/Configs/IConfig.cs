/*
 * Factory contract that creates an object from an owner, covariant in the result and contravariant
 * in the owner.
 */
namespace Core.GameLogic.Aspects.Configs
{
    public interface IConfig<out TObjectInterface, in TOwner> where TOwner : class
    {
        TObjectInterface Create(TOwner owner);
    }
}
