/*
 * Action config keeping a sound id for the client to play, going by its attribute text; Use has an
 * empty body and so sends nothing.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects.Actions
{
    [SerializeConfigInfo("Конфиг экшена, шлющего клиенту необходимость воспроизвести звук")]
    public class SendClientPlaySourceActionConfig : ActionConfig
    {
        [SerializeField, SerializeFieldName("ContextPriceName", "Имя контекста, в которое будет запихивать взятое из аспекта значение стоимости элемента")]
        public string SoundId;

        public override void Use( ProcessContext processContext )
        {
            
        }
    }
}
