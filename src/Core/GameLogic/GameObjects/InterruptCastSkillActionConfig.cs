namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;

    /// <summary>
    /// Экшен, который прерывает каст скила
    /// </summary>
    [SerializeConfigInfo("Экшен, который прерывает каст скила")]
    [Serializable]
    public class InterruptCastSkillActionConfig : ActionConfig
    {
        /// <summary>
        /// Конфиг скила, который нужно остановить
        /// </summary>
        [SerializeFieldName("skillConfig", "Конфиг скила, который нужно остановить")]
        public SkillConfig skillConfig;
        
        /// <summary>
        /// Список действий, которые выполнятся
        /// </summary>
        [SerializeFieldName("Actions", "Список действий, которые выполнятся")]
        public ActionConfig[] ActionConfigs;
        

        #region Overrides of ActionConfig

        /// <inheritdoc />
        public override void Use(ProcessContext processContext)
        {

        }
        #endregion
    }
}
