/*
 * Spawns a victory or defeat visual as a child of this object when it is enabled, chosen from the
 * session finisher's result. The sprite field keeps the instance, so re-enabling does not spawn a
 * second one, and a draw spawns nothing.
 */
using Core;
using UnityEngine;
using Core.GameLogic.SessionFinisher;

namespace Assets.Scripts.UI.ResultScreen
{
    public class GameResultsResultHandler : MonoBehaviour
    {
        [SerializeField] private GameObject  victoryPrefab, wastedPrefab, drawPrefab;
        private GameObject sprite;


        private void OnEnable()
        {
            Show();
        }

        private void Show()
        {
            if(sprite)
            {
                return;
            }

            if (SharedSingletons.Game.ModeData.SessionFinisher.GetVictoryState == VictoryState.GameDrawed)
            {
                return;
            }
            var prefab = SharedSingletons.Game.ModeData.SessionFinisher.IsPlayerNotLoose ? victoryPrefab : wastedPrefab;

            sprite = Instantiate(prefab, transform);


        }
    }
}
