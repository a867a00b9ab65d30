namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;

    /// <summary>
    /// Экшен с помощью которого моментально можно изменить дирекшен
    /// </summary>
    [SerializeConfigInfo("Экшен с помощью которого моментально можно изменить дирекшен")]
    [Serializable]
    public class ChangeDirectionActionConfig : ActionConfig
    {
        /// <summary>
        /// Кому мы будем изменять дирекшен
        /// </summary>
        [SerializeFieldName("WhoId", "Кому мы будем изменять дирекшен")]
        [ShowObjectId]
        public Int32 WhoId;

        /// <summary>
        /// Дирекшен который нужно установить 
        /// </summary>
        [SerializeFieldName("ObjectDirection", "Дирекшен который нужно установить ")]
        public ContextSiftterIGameObjectConfig ObjectDirection;

        /// <summary>
        /// Alternative direction source to ObjectDirection, shown with the same label in the
        /// editor.
        /// </summary>
        [SerializeFieldName("CustomObjectDirection", "Дирекшен который нужно установить ")]
        public CustomIGameObjectSifterConfig CustomObjectDirection;
        
        /// <summary>
        /// Будем бурать обратный дирекшен относительно объекта?
        /// </summary>
        [SerializeFieldName("InverseDirectionObject", "Будем бурать обратный дирекшен относительно объекта?")]
        public Boolean InverseDirectionObject;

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
            // Post-create actions run with the caller's context; a null array throws.
            foreach (ActionConfig actionConfig in PostCreateActions)
            {
                actionConfig.Use(processContext);
            }

        }
        #endregion
    }
}
