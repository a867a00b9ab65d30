namespace Core.GameLogic.GameObjects
{
    using System;
    
    using Aspects;
    
    using UnityEngine;

    /// <summary>
    /// Выставляет обьекту команду другого обьекта
    /// </summary>
    [SerializeConfigInfo("Выставляет обьекту команду другого обьекта")]
    [Serializable]
    public class AddContextToObjectActionConfig : ActionConfig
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
        /// нужно ли класть рут обжект в контекст объекта, под стрингой RootObject
        /// </summary>
        [SerializeFieldName("PutRootObjectToContext", "Нужно ли класть рут обжект в контекст объекта, под стрингой RootObject")]
        public Boolean PutRootObjectToContext;

        /// <summary>
        /// Key under which the root object is placed in the target's context when
        /// PutRootObjectToContext is set; readers must use the same literal.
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
