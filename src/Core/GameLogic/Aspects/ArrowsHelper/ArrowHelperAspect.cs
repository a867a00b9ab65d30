using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.ArrowsHelper
{
    /// <summary>
    /// Shows the local player the way to the owner: while the player's unit is farther than
    /// MinDistanceToDraw from it, the config's arrow stands at the unit, moved by ArrowOffset, and
    /// points at the owner along the ground.
    /// </summary>
    public class ArrowHelperAspect : BaseAspect, IArrowHelperAspect
    {
        private GameObject arrow;

        private ArrowHelperAspectConfig Config => GetConfig<ArrowHelperAspectConfig>();

        public override void StartAspect()
        {
            arrow = Instantiate(Config.ArrowObject);
            arrow.SetActive(false);
            enabled = true;
        }

        public override void Release()
        {
            enabled = false;
            if (arrow != null)
            {
                Destroy(arrow);
                arrow = null;
            }
        }

        private void LateUpdate()
        {
            var unit = SharedSingletons.Game.InGameUsers.LocalUser?.UserObject?.GetUserControlledUnit();
            var show = unit != null && Vector3.Distance(unit.Position, Owner.Position) > Config.MinDistanceToDraw;
            arrow.SetActive(show);
            if (!show)
                return;

            arrow.transform.position = unit.Position + Config.ArrowOffset;
            var direction = Owner.Position - unit.Position;
            direction.y = 0f;
            if (direction != Vector3.zero)
            {
                arrow.transform.forward = direction.normalized;
            }
        }
    }
}
