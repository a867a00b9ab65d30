/*
 * Spawns the tutorial player character and a colonel as standalone game objects. The character is
 * registered with the targeting controller and set as the unit the player controls. Its config is
 * chosen by name: the PlayFab selected character, or defaultCharacterName when that is empty, with
 * a non-empty forceCharacterName taking precedence over both. The name then gets a "Tutorial-"
 * prefix and is matched against each config's PlayFabId.
 */
using System.Linq;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;
using SolleTia.BackEnd;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialGenerateCharacterAction : TutorialAction
    {
        [SerializeField]
        Transform spawnPosition;
        [SerializeField]
        GameObjectConfig[] charactersConfigs;
        [SerializeField]
        string defaultCharacterName = "Character-Scout";

        [SerializeField] 
        string forceCharacterName = "";

        [SerializeField] 
        GameObjectConfig colonelConfig;
        [SerializeField] 
        Transform colonelTransform;

        public override void StartAction()
        {
            string characterName = PlayFabEquipmentCtrl.SelectedCharacter;
            if (string.IsNullOrEmpty(characterName))
            {
                characterName = defaultCharacterName;
            }

            if (!string.IsNullOrEmpty(forceCharacterName))
            {
                characterName = forceCharacterName;
            }

            // For example, "Character-Scout" becomes "Tutorial-Character-Scout", which must equal
            // a config's PlayFabId exactly.
            characterName = "Tutorial-" + characterName;
            
            var config = charactersConfigs.Where(e => e.PlayFabId.Equals(characterName)).FirstOrDefault();
            if (config == null)
            {
                // With no match the first config is used, so at least one config must be assigned.
                config = charactersConfigs[0];
            }
            var createdCharacterObject = new GameObject();
            createdCharacterObject.transform.position = spawnPosition.position;
            var standaloneGameObject = createdCharacterObject.AddComponent<StandaloneGameObject>();
            standaloneGameObject.Initialize(config);

            // Both registrations use the IGameObject component found on the newly initialized
            // object.
            TutorialTargetingController.Instance.AddTarget(createdCharacterObject.GetComponent<IGameObject>());

            TutorialControlHandler.Instance.SetUnit(createdCharacterObject.GetComponent<IGameObject>());

            ///Создаем полковника)
            var colonel = new GameObject();
            // The colonel is only spawned at its marker; it is neither added as a target nor given
            // to the control handler.
            colonel.transform.position = colonelTransform.position;
            var colonelStandalone = colonel.AddComponent<StandaloneGameObject>();
            colonelStandalone.Initialize(colonelConfig);
        }
    }
}
