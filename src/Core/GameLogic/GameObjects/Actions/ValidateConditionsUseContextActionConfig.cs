using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects.Actions
{
    /// <summary>
    /// Конфиг, который валидирует условия, после чего исполняет экшены.
    /// Если хоть одно условие не выполнено, валидация считается провалена, и экшены не запускаются.
    /// </summary>
    [SerializeConfigInfo("Конфиг валидирующий условия, и при их выполнении вызывающий действия")]
    public class ValidateConditionsUseContextActionConfig : ActionConfig
    {
        [SerializeField, SerializeFieldName("Conditions", "Список кондишенов, которым необходимо выполниться чтобы продвигаться дальше")]
        public ConditionConfig[] Conditions;

        [SerializeField, SerializeFieldName("ActionConfigs", "Список действий, которые выполнятся по окончанию валидаций")]
        public ActionConfig[] ActionConfigs;

        [SerializeField, SerializeFieldName("AllStateResult", "Значение результатов, которые должны выполняться на всех кондишенах, чтобы выполнить экшены.")]
        public bool AllStateResult = true;

        public override void Use( ProcessContext processContext )
        {
            // Every condition must return AllStateResult; the first one that differs stops the
            // whole action. With AllStateResult set to false, the action runs only when every
            // condition is false.
            // Each condition is asked in its context form, with the context's root object (kept
            // under id "0") as caster and target.
            foreach ( var condition in Conditions ) {
                if ( condition.GetCondition( processContext, "0", "0" ) != AllStateResult ) {
                    return;
                }
            }

            // These actions run in array order, all with the same processContext, so an earlier
            // action can change what a later one sees. An empty Conditions array lets them run
            // unconditionally.
            foreach ( var actionConfig in ActionConfigs ) {
                actionConfig.Use( processContext );
            }
        }
    }
}
