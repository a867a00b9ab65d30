using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using Core.GameLogic.GameObjects.CastSkills;

namespace Core.GameLogic.Configures.Skills
{
    /// <summary>
    /// Методы расширения для работы с GameObject'ами и скиллами
    /// </summary>
    public static class SkillExtensions
    {
        /// <summary>
        /// Ищет аспект скилов, по переданному скилу. Грамотно определяет, где этот скил должен использоваться:
        /// на объекте (проджектайлы), либо на юзере(чаще всего через респавн).
        /// Ищет целевым поиском соответсвующий скил в аспекте скилов, и либо возвращает его, либо null, в случае, если ничего не нашлось.
        /// Переворачивает логику поиска, если надо.
        /// <param name="skillConfig">Конфиг скилла, который мы хотим найти</param>
        /// <param name="obj">Объект, который является юзером, в требованиях к которому необходимо найти указанный скилл</param>
        /// </summary>
        public static ISkill GetSkill(this IGameObject obj, SkillConfig skillConfig)
        {
            if (skillConfig == null)
            {
                Debug.LogError($"null config for search skill!");
                return null;
            }
            if (obj == null)
            {
                Debug.LogError($"null IGameObject for search skill! {skillConfig.PlayFabId}");
                return null;
            }
            
            ICastSkillsAspect castSkillsAspect = null;
            
            // Where the skills are looked up depends on whether obj is itself a user object. Other
            // objects are traced to their owner through UserId.
            if (obj.GameObjectConfig?.GameObjectType == GameObjectType.UserObject)
            {
                switch (skillConfig.ControlSkillTransaction)
                {
                    // The skills sit on the player unit held by the user object's respawn aspect.
                    case CastSkillControlTransaction.ByUserControlledUnit:
                        castSkillsAspect = 
                            obj.GetActiveAspect<IUnitRespawnControlAspect>()
                                ?.GetDependentObject(UserUnitRespawnType.Player)?.GetActiveAspect<ICastSkillsAspect>();
                        break;
                    case CastSkillControlTransaction.ByUserObject:
                        castSkillsAspect = obj.GetActiveAspect<ICastSkillsAspect>();
                        break;
                    case CastSkillControlTransaction.BySelfObject:
                        // The search still goes ahead after this error is logged.
                        Debug.LogError("Кастим скилы user object'ом', через SelfObject транзакцию. Ты играешь в опасные игры, парниша. Прорисёрчи, всё ли норм.");
                        castSkillsAspect = obj.GetActiveAspect<ICastSkillsAspect>();
                        break;
                }
            }
            else
            {
                // The user can be null. Then only BySelfObject can still reach an aspect.
                var user = SharedSingletons.Game.InGameUsers.Get(obj.UserId);
                switch (skillConfig.ControlSkillTransaction)
                {
                    case CastSkillControlTransaction.ByUserControlledUnit:
                        castSkillsAspect = user?.UserObject?
                                                .GetActiveAspect<IUnitRespawnControlAspect>()?.
                                                GetDependentObject(UserUnitRespawnType.Player)?
                                                .GetActiveAspect<ICastSkillsAspect>();
                        break;
                    case CastSkillControlTransaction.ByUserObject:
                        castSkillsAspect = user?.UserObject?.GetActiveAspect<ICastSkillsAspect>();
                        break;
                    case CastSkillControlTransaction.BySelfObject:
                        castSkillsAspect = obj.GetActiveAspect<ICastSkillsAspect>();
                        break;
                }
            }

            // Null whenever no cast-skills aspect was reached, including for a transaction value
            // no case handles.
            return castSkillsAspect?.GetSkill(skillConfig.PlayFabId);
        }
    }
}
