namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;
    using Aspects.Configs;

    /// <summary>
    /// Экшен, который накладывает аффекторы на кастомный объекты
    /// </summary>
    [SerializeConfigInfo("Экшен, который накладывает аффекторы на кастомный объекты")]
    [Serializable]
    public class AddAffectorToCustomObjectActionConfig : ActionConfig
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
        /// Объект, на который будут наклывать эффекторы
        /// </summary>
        [SerializeFieldName("TargetObject", " Объект, на который будут наклывать эффекторы")]
        public CustomIGameObjectSifterConfig TargetObjectId;
        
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
