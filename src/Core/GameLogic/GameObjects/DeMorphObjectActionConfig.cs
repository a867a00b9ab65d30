namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;

    /// <summary>
    /// Экшен, превращает объект обратно по стеку превращений
    /// </summary>
    [ItsCreateIGameObject]
    [SerializeConfigInfo("Экшен, превращает объект обратно по стеку превращений")]
    [Serializable]

    public class DeMorphObjectActionConfig : ActionConfig
    {
        /// <summary>
        /// Сифтер для вытягивания объекта, который нужно морфировать
        /// </summary>
        [SerializeFieldName("TargetObject", "Сифтер для вытягивания объекта, который нужно морфировать")]
        public ContextSiftterIGameObjectConfig TargetObject;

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
        }
        #endregion
    }
}
