namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;
    using Aspects.Configs;
    using UnityEngine;

    /// <summary>
    /// Экшен, который кастит скил
    /// </summary>
    [SerializeConfigInfo("Экшен, который кастит скил")]
    [Serializable]
    public class CastSkillActionConfig : ActionConfig
    {
        
        /// <summary>
        /// Скил, который нужно кастить
        /// </summary>
        [SerializeFieldName("Skill", "Скил, который нужно кастить")]
        public SkillConfig[] SkillConfigs;

        /// <summary>
        /// Катер, тот, кто будет кастить умение
        /// </summary>
        [SerializeFieldName("Caster", "Катер, тот, кто будет кастить умение")]
        public ContextSiftterIGameObjectConfig CasterObject;
        
        /// <summary>
        /// Условие, при выполнении которого будут накладываться аффекторы
        /// </summary>
        [SerializeFieldName("Condition Config", "Условие, при выполнении которого будут накладываться аффекторы")]
        public ConditionConfig[] ConditionConfig;
        
        /// <summary>
        /// Обьект используемый в кондишенах, как кастер
        /// </summary>
        [SerializeFieldName("ConditionCasterObjectId", "Обьект используемый в кондишенах, как кастер")]
        [ShowObjectId]
        public int ConditionCasterObjectId;
        
        /// <summary>
        /// Кастомный обьект используемый в кондишенах, как кастер
        /// </summary>
        [SerializeFieldName("ConditionCustomCasterObject", "Кастомный обьект используемый в кондишенах, как кастер")]
        [ShowObjectId]
        public CustomIGameObjectSifterConfig ConditionCustomCasterObject;
     
        /// <summary>
        /// Обьект используемый в кондишенах, как таргет
        /// </summary>
        [SerializeFieldName("ConditionTargetObjectId", "Обьект используемый в кондишенах, как таргет")]
        [ShowObjectId]
        public int ConditionTargetObjectId;
        
        /// <summary>
        /// Кастомный обьект используемый в кондишенах, как таргет
        /// </summary>
        [SerializeFieldName("ConditionCustomTargetObject", "Кастомный обьект используемый в кондишенах, как таргет")]
        [ShowObjectId]
        public CustomIGameObjectSifterConfig ConditionCustomTargetObject;

        /// <summary>
        /// Действия после создания обьекта
        /// </summary>
        [SerializeFieldName("Post Create Actions", "Действия после создания обьекта")]
        [ObjectIsCreated]
        public ActionConfig[] PostCreateActions;

        #region Overrides of ActionConfig

        /// <inheritdoc />
        public override void Use(ProcessContext processContext)
        {
            // Both lookups resolve the condition caster and target: the custom sifter wins when
            // set, otherwise the id is used as a string context key.
            if (ConditionCustomCasterObject == null)
                processContext.Get<IGameObject>(ConditionCasterObjectId.ToString());
            else
                ConditionCustomCasterObject.Evaluate(processContext);
            

            if(ConditionCustomTargetObject == null)
                processContext.Get<IGameObject>(ConditionTargetObjectId.ToString());
            else
                ConditionCustomTargetObject.Evaluate(processContext);

        }
        #endregion

        /// <summary>
        /// All configured conditions must hold; evaluation stops at the first false one.
        /// </summary>
        public Boolean GetCondition(IGameObject caster, IGameObject target)
        {
            // With no conditions configured the result falls back to GetDefaultCondition, which is
            // true unless a subclass overrides it.
            if (ConditionConfig.Length == 0) return GetDefaultCondition(caster, target);

            foreach (var conditionConfig in ConditionConfig)
            {
                if(!conditionConfig.GetCondition(caster, target)) return false;
            }

            return true;
        }

        /// <summary>
        /// Overridable default used only when the condition list is empty.
        /// </summary>
        public virtual Boolean GetDefaultCondition(IGameObject caster, IGameObject target)
        {
            return true;
        }
    }
}
