/*
 * Resolves a GameObjectConfig at run time. It reads a string id from the ProcessContext under the
 * key held in ContextId, then asks SharedSingletons.ConfigsContainer for the config with that id.
 */
using Core.Configs;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects
{
    [SerializeConfigInfo("Достаёт GameObjectConfig из контекста, согласно идентификатору")]
    public class CustomGameObjectConfigSifterConfig : ContextSiftterCustomIGameObjectElement
    {
        [SerializeField, SerializeFieldName("ContextId", "Идентификатор")] public string ContextId;

        public override GameObjectConfig Evaluate(ProcessContext context)
        {
            var playfabId = context.Get<string>(ContextId, null);

            // A missing key yields null through the default passed to Get, and an empty string
            // counts as missing too. Both cases log an error and return null without touching the
            // configs container.
            if(string.IsNullOrEmpty(playfabId))
            {
                Debug.LogError($"Can't find object playfab id in context!");
                return null;
            }

            return SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(playfabId);
        }
    }
}
