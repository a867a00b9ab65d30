/*
 * Action config for taking money from a character, storing the context name for the price and a
 * sifter choosing the config it comes from; Use has an empty body, so no money is taken.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects.Actions
{
    [SerializeConfigInfo("Конфиг на отнимание денег у персонажа")]
    public class SubstractMoneysActionConfig : ActionConfig
    {
        [SerializeField, SerializeFieldName("ContextPriceName", "Имя контекста, в которое будет запихивать взятое из аспекта значение стоимости элемента, которое мы будем отнимать")]
        public string ContextPriceName;

        [SerializeField, SerializeFieldName("Target", "Цель, из которой берётся необходимый конфиг")]
        public ContextSiftterIGameObjectConfig Target;

        public override void Use( ProcessContext processContext )
        {
            
        }
    }
}
