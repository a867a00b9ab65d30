namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;

    /// <summary>
    /// Накладывает указанные аффекторы на объект
    /// </summary>
    [SerializeConfigInfo("Накладывает указанные аффекторы на объект")]
    [Serializable]
    public class AttachAffectorsActionConfig : ActionConfig
    {
        /// <summary>
        /// Список аффекторов, которые накладываются на объект
        /// </summary>
        [SerializeFieldName("AffectorsConfigs", "Список аффекторов, которые накладываются на объект")]
        public AffectorConfig[] AffectorsConfigs;

        /// <summary>
        /// Объект, на который нужно наложить аффекторы
        /// </summary>
        [SerializeFieldName("Target", "Объект, на который нужно наложить аффекторы")]
        public ContextSiftterIGameObjectConfig Target;

        /// <summary>
        /// Объект на который накладывается аффектор
        /// </summary>
        [SerializeFieldName("Caster", "Объект на который накладывается аффектор")]
        [ShowObjectId]
        public Int32 CasterId;

        #region Overrides of ActionConfig

        /// <inheritdoc />
        public override void Use(ProcessContext processContext)
        {
        }
        #endregion
    }
}
