/*
 * Moves a team's water indicator toward a target derived from that team's remaining water in the
 * WaterDefenceMode tick controller. Start subscribes and records the start position. Each change
 * recomputes the target, Update eases toward it, and OnDestroy unsubscribes.
 */
using UnityEngine;

namespace Core.GameLogic.GameModes.WaterDefence
{
    public partial class WaterMovableIndicator : MonoBehaviour
    {
        [SerializeField] private Team indicatorTeam;
        [SerializeField] private float waterSpeed = 2f;

        private bool isMoving;

        
        /// <summary>
        /// The direct cast throws if the current mode is not a WaterDefenceMode.
        /// </summary>
        public void Start()
        {
            ((WaterDefenceMode)SharedSingletons.Game.ModeData).WaterTicksController.OnWaterCountChanged += OnWaterCountChanged;
            startPosition = transform.position;
        }

        private void OnWaterCountChanged(WaterTicksController waterTicksController, bool showAnimation)
        {
            // The float cast avoids integer division. With WaterCount 30 of BaseWaterCount 120: 1
            // - 0.25 = 0.75, so the target is 75% of maxDistance from the start. Full water keeps
            // it at the start.
            destinationPosition =
                startPosition + (Mathf.Clamp01(1 -
                                             ((float) waterTicksController.TeamWaters[indicatorTeam].WaterCount /
                                              waterTicksController.BaseWaterCount)) * maxDistance);
            isMoving = true;
        }

        private void Update()
        {
            if (!isMoving) return;
            transform.position = Vector3.Lerp(transform.position, destinationPosition, waterSpeed * Time.deltaTime);

            if (transform.position.Equals(destinationPosition)) isMoving = false;
        }

        public void OnDestroy()
        {
            var waterTicksController = (SharedSingletons.Game.ModeData as WaterDefenceMode)?.WaterTicksController;

            if (waterTicksController != null)
            {
                waterTicksController.OnWaterCountChanged -= OnWaterCountChanged;
            }
        }
    }
}
