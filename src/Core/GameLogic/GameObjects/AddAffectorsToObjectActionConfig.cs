namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;
    using Aspects.Configs;
    
    /// <summary>
    /// Экшен, который накладывает аффекторы на объекты
    /// </summary>
    [SerializeConfigInfo("Экшен, который накладывает аффекторы на объекты")]
    [Serializable]
    public class AddAffectorsToObjectActionConfig : ActionConfig
    {
        /// <summary>
        /// Аффекторы, которые накладываются на объект
        /// </summary>
        [SerializeFieldName("Affectors", "Аффекторы, которые накладываются на объект")] public AffectorConfig[] Affectors;
       
        /// <summary>
        /// Объект, который кастит
        /// </summary>
        [SerializeFieldName("CasterObjectId", " Объект, который кастит")]
        [ShowObjectId]
        public Int32 CasterObjectId;
        
        /// <summary>
        /// (Или) Сифтер объекта, который кастит
        /// </summary>
        [SerializeFieldName("CasterObjectSifter", "(Или) Сифтер объекта, который кастит")]
        [ShowObjectId]
        public ContextSiftterIGameObjectConfig CasterObjectSifter;
        
        /// <summary>
        /// Объект, на который будут наклывать эффекторы
        /// </summary>
        [SerializeFieldName("TargetObjectId", " Объект, на который будут наклывать эффекторы")]
        [ShowObjectId]
        public Int32 TargetObjectId;
        
        /// <summary>
        /// (Или) Сифтер объекта, на который будут наклывать эффекторы
        /// </summary>
        [SerializeFieldName("TargetObjectSifter", "(Или) Сифтер объекта, на который будут наклывать эффекторы")]
        [ShowObjectId]
        public ContextSiftterIGameObjectConfig TargetObjectSifter;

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
