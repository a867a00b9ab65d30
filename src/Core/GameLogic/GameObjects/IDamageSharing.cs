/*
 * Declares damage sharing, applied to a context float damage value for an owner.
 */
using Core.GameLogic.Aspects.Configs;
using Scripts.Core.GameLogic.Aspects.Conditions;

namespace Core.GameLogic.GameObjects
{
    public interface IDamageSharing
    {
        void Use(ContextFloatValue damageContext, IGameObject owner);
    }
}
