/*
 * Condition read from the caster's user object: it follows the IsRespawning flag of that object's
 * unit-respawn control aspect. The target is ignored.
 */
using System;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects.Configs
{
    [UnityEngine.CreateAssetMenu(fileName = "UnitRespawnCondition", menuName = "Configs/Condition/UnitRespawnCondition")]
    [SerializeConfigInfo("Проверяет для Caster-а респавнится ли подконтрольный юнит данного юзера. True - если респавнится.")]
    [Serializable]
    public class UnitRespawnConditionConfig : ConditionConfig
    {
        /// <summary>
        /// A null caster, or a caster with no user object, gives false before any aspect is read.
        /// </summary>
        public override bool GetCondition(Core.GameLogic.GameObjects.IGameObject caster, Core.GameLogic.GameObjects.IGameObject target)
        {
            if(caster == null)
                return false;
            
            var userObject = caster.GetUserObject();
            if(userObject == null)
                return false;
            
            var unitRepControlAspect = userObject.GetActiveAspect<IUnitRespawnControlAspect>();
            return unitRepControlAspect.IsRespawning;
        }
    }
}
