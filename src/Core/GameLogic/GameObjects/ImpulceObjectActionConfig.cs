/*
 * Holds the settings for pushing the object chosen by the Subject sifter: the kind of push, its
 * strength, a minimum time and the actions to run afterwards. The constructor gives the strength
 * and the extra impulse vector their starting values.
 */
namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;
    using Aspects.Configs;

    /// <summary>
    /// Desctiption action
    /// </summary>
    [SerializeConfigInfo("Desctiption action")]
    [Serializable]
    public partial class ImpulceObjectActionConfig : ActionConfig
    {
        /// <summary>
        /// Сифтер обьекта который будет двигаться
        /// </summary>
        [SerializeFieldName("Siftter Subject", "Сифтер обьекта который будет двигаться")]
        public ContextSiftterIGameObjectConfig Subject;
        public ImpulceType type;
        public enum ImpulceType
        {
            BY_VECTOR,
            /// <summary>
            /// BY_VECTOR is 0 and this member is set to 5, so BY_FACE_DIRECTION becomes 6.
            /// Serialized configs store these numbers, so renumbering the members would change
            /// which kind an existing config loads as.
            /// </summary>
            BY_MOVE_DIRECTION = 5,
            BY_FACE_DIRECTION,
        }
        public float ImpulsePower;
        public float MinimalTime;

        /// <summary>
        /// Действия после выполнения
        /// </summary>
        [SerializeFieldName("Post Create Actions", "Действия после выполнения")]
        [ObjectIsCreated]
        public ActionConfig[] PostCreateActions;

        #region Overrides of ActionConfig

        /// <inheritdoc />
        public override void Use(ProcessContext context)
        {
        }
        #endregion

        public ImpulceObjectActionConfig()
        {
            // A new config starts with a strength of 1 instead of the default 0, and with a zero
            // extra impulse vector.
            ImpulsePower = 1;
            AdditionalImpulse = UnityEngine.Vector3.zero;
        }
    }
}
