/*
 * An action that evaluates a sifter against the process context to get a target object and calls
 * Activate on that target's robot ultimate aspect. User objects are refused with an error log, and
 * a target without the aspect is skipped silently.
 */
using System;
using UnityEngine;
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Desctiption action")]
    public class RacoonRobotUltAspectActivateActionConfig : ActionConfig
    {
        #region Fields

        [SerializeField]
        [SerializeFieldName("Subject Object", "Сифтер для вытягивания субъекта")]
        public ContextSiftterIGameObjectConfig SubjectObject;

        #endregion  

        #region Time

        public override void Use(ProcessContext context)
        {
            var target = SubjectObject.Evaluate(context);
            if (target.IsUserObject())
            {
                Debug.LogErrorSkills($"You want use User object!");
                return;
            }

            target.GetActiveAspect<IRacoonRobotUltAspect>()?.Activate();
        }

        #endregion  
    }
}
