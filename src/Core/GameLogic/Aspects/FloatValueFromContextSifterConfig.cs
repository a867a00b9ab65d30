/*
 * Float sifter configured with a context key in ContextId. Evaluate ignores that key and the
 * context, and returns 0 in every case.
 */
using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects
{
    [SerializeConfigInfo("Достает из контекста flaot значение")]
    public class FloatValueFromContextSifterConfig : ContextSiftterFloatConfig
    {
        [SerializeFieldName("ContextId", "айди под которым лежит значение в контексте"), SerializeField]
        public string ContextId;

        public override float Evaluate(ProcessContext context)
        {
            return 0F;
        }
    }
}
