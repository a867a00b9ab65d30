namespace Core.GameLogic.GameObjects
{
    using System;
    using System.Collections.Generic;
    using Aspects;
    using Scripts.Core.GameLogic.Aspects.Conditions;
    using Aspects.Configs;

    /// <summary>
    /// Создаёт монитор. Если Владелец монитора будет уничтожен, то и монитор также.
    /// </summary>
    [SerializeConfigInfo("Создаёт монитор. Если Владелец монитора будет уничтожен, то и монитор также.")]
    [Serializable]
    public class AddConditionMonitorActionConfig : ActionConfig
    {
        /// <summary>
        /// Конфиг создаваемого монитора
        /// </summary>
        [SerializeFieldName("Monitor Config", "Конфиг создаваемого монитора")]
        public ConditionMonitorConfig ConditionMonitorConfig;

        /// <summary>
        /// Условие, на которое срабатывает монитор и вызывает Экшены.
        /// </summary>
        [SerializeFieldName("Invoke Value", "Условие, на которое срабатывает монитор и вызывает Экшены.")]
        public Boolean ActionsInvokeValue;

        /// <summary>
        /// Нужно проверять монитор на актуальное значение, сразу же после его создания, иначе проверка
        /// будет только при ближайшем срабатывании монитора
        /// </summary>
        [SerializeFieldName("Check Value", "выставить если: Нужно проверять монитор на актуальное значение, сразу же после его создания, иначе проверка будет только при ближайшем срабатывании монитора")]
        public Boolean CheckValueAfterCreation;

        /// <summary>
        /// Действия при выполнении условия
        /// </summary>
        [SerializeFieldName("Actions", "Действия при выполнении условия")]
        public ActionConfig[] ActionConfigs;
     
        
        /// <summary>
        /// Монитор сработает только один раз!
        /// </summary>
        [SerializeFieldName("Only One Use", "Монитор сработает только один раз!")]
        public bool OnlyOneUse;
           
        /// <summary>
        /// Определяет кто владелец монитора, если обьект будет уничтожен, то и монитор так же
        /// </summary>
        [SerializeFieldName("Siftter - MonitorOwner", "Определяет кто владелец монитора, если обьект будет уничтожен, то и монитор так же")]
        public ContextSiftterIGameObjectConfig TargetObject;
        
        /// <summary>
        /// Caster в мониторе
        /// </summary>
        [SerializeFieldName("Caster", "Caster в мониторе")]
        [ShowObjectId]
        public Int32 MonitorsCasterId;

        /// <summary>
        /// Target в мониторе
        /// </summary>
        [SerializeFieldName("Target", "Target в мониторе")]
        [ShowObjectId]
        public Int32 MonitorsTargetId;

        #region Overrides of ActionConfig

        /// <inheritdoc />
        public override void Use(ProcessContext processContext)
        {
            // The evaluated object owns the monitor; it may be null, in which case the monitor is
            // still created and initialized but attached to no holder.
            IGameObject gameObject = TargetObject.Evaluate(processContext);
            

            // The monitor is created before the holder check, so a null owner still yields a
            // working monitor for the immediate check below.
            IConditionMonitor conditionMonitor = ConditionMonitorConfig.Create(gameObject);

            // The configured actions are copied into a fresh list handed to the holder, so the
            // holder gets its own list rather than the config's array.
            var putActions = new List<IAction>();
            foreach (IAction AI in ActionConfigs)
            {
                putActions.Add(AI);

            }
            
            // Добавляем монитор владельцу
            if (gameObject != null)
                ((IConditionMonitorHolder) gameObject).AddConditionMonitorActions(conditionMonitor, putActions, ActionsInvokeValue, OnlyOneUse);

            // Caster and target ids are passed as strings because the context stores objects under
            // string keys; the id 3 becomes the key "3".
            conditionMonitor.Initialize(processContext, MonitorsCasterId.ToString(), MonitorsTargetId.ToString());

            // Runs only when the designer asked for an immediate check and the current condition
            // already equals the invoke value; otherwise the actions wait for the monitor's next
            // trigger.
            if (CheckValueAfterCreation && conditionMonitor.GetCondition() == ActionsInvokeValue)
            {
                // A one-use monitor is removed before its actions run, so it cannot fire a second
                // time from this same check.
                if (OnlyOneUse && gameObject != null)
                    ((IConditionMonitorHolder)gameObject).RemoveConditionMonitor(conditionMonitor);
                
                // Actions run with the creating action's context, not with a context owned by the
                // monitor.
                foreach (var AI in putActions)
                {
                    AI.Use(processContext);
                }
            }
        }
        #endregion
    }
}
