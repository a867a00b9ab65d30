/*
 * Abstract base for configs that build a TObjectInterface for an owner, and exposes the inherited
 * GetInstanceID through IHasInstanceID.
 */
using Core.GameLogic.Behaviours;
using Core.Configs;

namespace Core.GameLogic.Aspects.Configs
{
    public abstract class Config<TObjectInterface, TOwner> : UnionConfig, IHasInstanceID, IConfig<TObjectInterface, TOwner>
        where TOwner : class
    {
        public abstract TObjectInterface Create(TOwner owner);
        
        int IHasInstanceID.GetInstanceID()
        {
            return this.GetInstanceID();
        }
    }
}
