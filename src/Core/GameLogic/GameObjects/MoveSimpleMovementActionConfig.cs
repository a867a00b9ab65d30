/*
 * Holds the settings for moving the object chosen by the Who sifter, given as speed, distance and
 * time, together with actions to run after the move.
 */
namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;

    /// <summary>
    /// Desctiption action
    /// </summary>
    [SerializeConfigInfo("Desctiption action")]
    [Serializable]
    public class MoveSimpleMovementActionConfig : ActionConfig
    {
        /// <summary>
        /// Сифтер обьекта который будет двигаться
        /// </summary>
        [SerializeFieldName("Siftter Who", "Сифтер обьекта который будет двигаться")]
        public ContextSiftterIGameObjectConfig Who;
        /// <summary>
        /// Unlike Who and PostCreateActions, these three values have no SerializeFieldName
        /// attribute.
        /// </summary>
        public float Speed;
        public float Distance;
        public float Time;
        
        /// <summary>
        /// Действия после выполнения
        /// </summary>
        [SerializeFieldName("Post Create Actions", "Действия после выполнения")]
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
