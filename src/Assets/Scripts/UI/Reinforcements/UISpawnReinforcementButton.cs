/*
 * Asks the local player's control aspect to buy the reinforcement set by SetReinforcement along
 * the serialized way id. Spawn does nothing unless the local user's control aspect is a
 * PlayerControlAspect.
 */
using Core;
using Core.GameLogic.Aspects.ControlAspects;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Assets.Scripts.UI.Reinforcements
{
    public class UISpawnReinforcementButton : MonoBehaviour
    {
        /// <summary>
        /// Route identifier sent with the purchase, set per button in the inspector.
        /// </summary>
        [SerializeField] private string wayId;

        private string reinforcementId;

        public void SetReinforcement(string reinId)
        {
            reinforcementId = reinId;
        }
        
        public void Spawn()
        {
            var controlAspect = Core.SharedSingletons.Game.InGameUsers.LocalUser?.UserObject
                ?.GetActiveAspect<IControlAspect>();
            
            if (controlAspect is PlayerControlAspect playerControlAspect)
            {
                playerControlAspect.BuyReinforcementWithData(
                    new BuyableReinforcementSkillData(reinforcementId, wayId));
            }
        }
    }
}
