/*
 * Action config keeping a context id tied to a client sound request, going by its attribute text;
 * Use has an empty body, so calling it sends nothing and reads no context.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects.Actions
{
    [SerializeConfigInfo("Конфиг экшена, шлющего клиенту необходимость воспроизвести звук")]
    public class SendClientPlaySourceByContextIdActionConfig : ActionConfig
    {
        [SerializeField, SerializeFieldName("ContextPriceName", "Имя контекста, в которое будет запихивать взятое из аспекта значение стоимости элемента")]
        public string contextId;

        public override void Use( ProcessContext processContext )
        {
            
        }
    }
}
