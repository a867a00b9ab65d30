/*
 * Abstract ScriptableObject for damage adjustments: subclasses get the damage as a
 * ContextFloatValue plus its owner, and since Use returns nothing, any change must be made on that
 * passed value.
 */
using System;
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Конфиг изменения дамаги, от разных исходов, например крит или от типов объектов")]
    public abstract class DamageSharingConfig : UnityEngine.ScriptableObject, IDamageSharing
    {
        public abstract void Use(ContextFloatValue damageContext, IGameObject owner);
    }
}
