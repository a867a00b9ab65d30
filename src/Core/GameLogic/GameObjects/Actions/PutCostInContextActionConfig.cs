/*
 * Action config that names a context slot for an element's price, a sifter choosing the element,
 * and follow-up actions to run afterwards. Use has an empty body, so calling it changes nothing
 * and runs none of the follow-up actions.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects.Actions
{
    [SerializeConfigInfo("Конфиг экшена, запихивающего в контекст стоимость объекта")]
    public class PutCostInContextActionConfig : ActionConfig
    {
        [SerializeField, SerializeFieldName("ContextPriceName", "Имя контекста, в которое будет запихивать взятое из аспекта значение стоимости элемента")]
        public string ContextPriceName;

        [SerializeField, SerializeFieldName("Target", "Цель, из которой берётся необходимый конфиг")]
        public ContextSiftterCustomIGameObjectElement Target;

        [SerializeField, SerializeFieldName("ActionConfigs", "Список действий, которые выполнятся по окончанию")]
        public ActionConfig[] ActionConfigs;

        public override void Use( ProcessContext processContext )
        {
            
        }
    }
}
