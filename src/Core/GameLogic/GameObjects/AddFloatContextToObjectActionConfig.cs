namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;

    /// <summary>
    /// Выставляет обьекту команду другого обьекта
    /// </summary>
    [SerializeConfigInfo("Выставляет обьекту команду другого обьекта")]
    [Serializable]
    public class AddFloatContextToObjectActionConfig : ActionConfig
    {
        /// <summary>
        /// объект, которому добавляем контекст
        /// </summary>
        [SerializeFieldName("Object", "объект, которому добавляем контекст")]
        public ContextSiftterIGameObjectConfig Object;

        /// <summary>
        /// ключ, под который будет положен объект в контекст
        /// </summary>
        [SerializeFieldName("KeyContext", "ключ, под который будет положен объект в контекст")]
        public String KeyContext;

        /// <summary>
        /// значение, которое мы положим если не линкамнут FloatContext
        /// </summary>
        [SerializeFieldName("Float", "значение, которое мы положим если не линкамнут FloatContext")]
        public Single Float;

        /// <summary>
        /// значение которое будет лежать в контексте
        /// </summary>
        [SerializeFieldName("FloatContext", "значение которое будет лежать в контексте")]
        public ContextSiftterFloatConfig FloatContext;
        
        /// <summary>
        /// нужно ли класть рут обжект в контекст объекта, под стрингой RootObject
        /// </summary>
        [SerializeFieldName("PutRootObjectToContext", "Нужно ли класть рут обжект в контекст объекта, под стрингой RootObject")]
        public Boolean PutRootObjectToContext;

        /// <summary>
        /// Key under which the root object is placed when PutRootObjectToContext is set; it matches
        /// the key used by the object-context action, so both write the same slot.
        /// </summary>
        private String rootObjectKey = "RootObject";

        #region Overrides of ActionConfig

        /// <inheritdoc />
        public override void Use(ProcessContext context)
        {
        }
        #endregion
    }
}
