/*
 * Sets the fixed order for every action that spawns a game object: the pre-create actions run
 * first, then the subclass's CreateObject builds the object, and then the object goes into a
 * context before the post-create actions run. Subclasses supply only CreateObject, and because Use
 * is sealed they cannot reorder these steps. UseCopyContext decides whether the caller's context
 * or a clone of it receives the new object.
 */
namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;
    using Aspects.Configs;
    using UnityEngine;

    /// <summary>
    /// Базовый экшен, который создаёт объект
    /// </summary>
    [Serializable]
    public abstract class CreateObjectActionConfig : ActionConfig
    {
        /// <summary>
        /// Действия до создания обьекта
        /// </summary>
        [SerializeFieldName("Pre Create Actions", "Действия до создания обьекта")]
        public ActionConfig[] PreCreateObjectActions;

        /// <summary>
        /// Конфиг создаваемого объекта
        /// </summary>
        [SerializeFieldName("Object Config", "Конфиг создаваемого объекта")]
        public GameObjectConfig CreatedObjectConfig;

        /// <summary>
        /// Сифтер поворота, в которой будет создаваться объект
        /// </summary>
        [SerializeFieldName("Rotation Siftter", "Сифтер поворота, в которой будет создаваться объект")]
        public ContextSiftterIGameObjectConfig ObjectRotation;

        /// <summary>
        /// This is a second rotation source next to ObjectRotation, and each CreateObject override
        /// chooses between the two. CreatePointActionConfig uses this one whenever it evaluates to
        /// an object.
        /// </summary>
        [SerializeFieldName("CustomIGameObjectRotation", "Сифтер поворота, в которой будет создаваться объект")]
        public CustomIGameObjectSifterConfig CustomIGameObjectRotation;

        /// <summary>
        /// Действия после создания обьекта
        /// </summary>
        [ObjectIsCreated]
        [SerializeFieldName("Post Create Actions", "Действия после создания обьекта")]
        public ActionConfig[] PostCreateActions;

        /// <summary>
        /// Использовать ли копию контекста
        /// </summary>
        [SerializeFieldName("UseCopyContext", "Использовать ли копию контекста")]
        public Boolean UseCopyContext;

        /// <summary>
        /// Создаёт объект
        /// </summary>
        protected abstract IGameObject CreateObject(ProcessContext context);

        #region Overrides of ActionConfig

        /// <inheritdoc />
        public sealed override void Use(ProcessContext context)
        {
            // Pre-create actions see the context before the new object has been added to it.
            InvokeActions(context, PreCreateObjectActions);

            IGameObject createdObject = CreateObject(context);
            // A null result is only logged here, and the later steps still run.
            if (createdObject == null)
                Debug.LogError("It's critical bug. Check this");

            // In copy mode, the new object and whatever the post-create actions add stay in the
            // clone, so the caller's context is unchanged. The return stops the object from also
            // being added to the original context.
            if (UseCopyContext)
            {
                ProcessContext contextCopy = context.Clone();
                contextCopy.Add(createdObject);
                InvokeActions(contextCopy, PostCreateActions);
                return;
            }

            context.Add(createdObject);
            InvokeActions(context, PostCreateActions);
        }
        #endregion
    }
}
