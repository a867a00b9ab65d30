/*
 * Runs one of two action lists depending on conditions checked against a caster and a target
 * picked from the process context. Each condition must return AllStateResult. The first mismatch
 * stops the checks and sends control to AlternativeActionConfigs; otherwise ActionConfigs run.
 * Either list runs in array order, each action getting the same process context.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects.Actions
{
    /// <summary>
    /// Конфиг, который валидирует условия, после чего исполняет экшены.
    /// Если хоть одно условие не выполнено, валидация считается провалена, и запускает альтернативные экшены.
    /// </summary>
    [Serializable, ItsCreateIGameObject, SerializeConfigInfo("Конфиг проверяет условия, при выполнении которых, вызывает действия")]
    public class VerificationConditionActionConfig : ActionConfig
    {
        [SerializeField, SerializeFieldName("Conditions", "Список кондишенов, которым необходимо выполниться чтобы продвигаться дальше")]
        public ConditionConfig[] Conditions;

        [SerializeField, SerializeFieldName("AllStateResult", "Значение результатов, которые должны выполняться на всех кондишенах, чтобы выполнить экшены.")]
        public bool AllStateResult = true;

        [SerializeFieldName("TargetObject", "Объект, который является таргетом")]
        [SerializeField]
        public ContextSiftterIGameObjectConfig TargetObject;

        [SerializeFieldName("CasterObject", "Объект, на котором проверяются кондишены")]
        [SerializeField]
        public ContextSiftterIGameObjectConfig CasterObject;

        [SerializeField, SerializeFieldName("Condition Actions", "Список действий, которые выполнятся по окончанию валидаций")]
        public ActionConfig[] ActionConfigs;


        [SerializeField, SerializeFieldName("Alternative Actions", "Список действий, которые выполнятся если валидация не будет пройдена")]
        public ActionConfig[] AlternativeActionConfigs;

        public override void Use( ProcessContext processContext )
        {
            // Starts true, so an empty Conditions array counts as passed and the main actions run.
            bool allValided = true;
            foreach ( var condition in Conditions ) {
                // Both sifters are evaluated again for every condition, and a null sifter passes
                // null instead of an object. With AllStateResult false, the main actions run only
                // if every condition returns false.
                if ( condition.GetCondition( CasterObject?.Evaluate( processContext ), TargetObject?.Evaluate( processContext ) ) != AllStateResult ) {
                    allValided = false;
                    break;
                }
            }
            
            // The if/else means exactly one of the two lists runs per call.
            if ( allValided ) {
                foreach ( var actionConfig in ActionConfigs ) {
                    actionConfig.Use( processContext );
                }
            }
            else {
                foreach ( var actionConfig in AlternativeActionConfigs ) {
                    actionConfig.Use( processContext );
                }
            }
        }
    }
}
