/*
 * Float sifter configured with an integer object id in ObjectContext. Evaluate returns 0 for every
 * context without reading that id.
 */
using Core.GameLogic.Aspects;
using UnityEngine;
using Core.GameLogic.GameObjects;


namespace Core.GameLogic.Aspects
{
    [SerializeConfigInfo("Достает время до окончания морфлинга")]
    public class TimeToEndMorphObjectSifterConfig : ContextSiftterFloatConfig
    {
        [ShowObjectId, SerializeField, SerializeFieldName("ObjectContext", "объект, у которого будем доставать время до окончания морфлинга")]
        public int ObjectContext;
        
        public override float Evaluate(ProcessContext context)
        {
            return 0F;
        }
    }
}
