/*
 * Adds a minimap indicator that follows the main camera, but only once the owning object belongs
 * to the user. If ownership already holds when all aspects have started, the indicator is added at
 * once; otherwise the aspect subscribes to the ownership-change event and adds it when ownership
 * turns true. Release unsubscribes and asks the minimap controller to remove this aspect's
 * indicator.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.MiniMap.Indicators;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class CameraMinimapIndicatorAspect : BaseAspect, IMinimapIndicatorAspect
    {
        private UIMiniMapMovableIndicator<UIMiniMapIndicator> miniMapIndicator;

        //--------------------------------------------------------
        private CameraMinimapIndicatorAspectConfig Config => GetConfig<CameraMinimapIndicatorAspectConfig>();

        //--------------------------------------------------------
        public void SetIndicator<T>(UIMiniMapMovableIndicator<T> indicator) where T : UIMiniMapIndicator
        {
            // Content is switched on through the passed indicator itself, not the cast field, so
            // it runs even when the as-cast gives null.
            miniMapIndicator = indicator as UIMiniMapMovableIndicator<UIMiniMapIndicator>;
            indicator.SetActiveContent(true);
        }

        //--------------------------------------------------------
        public override void Release()
        {
            // Removing a handler that was never added is harmless for a C# event, so this runs
            // whether or not the object was waiting for ownership.
            if (Owner != null)
            {
                Owner.OnChangeBelongToUser -= OnChangeBelongToUser;
            }

            UIController.Instance.MiniMapController.RemoveMinimapIndicator(this);
        }

        //--------------------------------------------------------
        public override void AllAspectsStarted()
        {
            // The handler stays subscribed after it fires, so each later change back to owned
            // calls Initialize again.
            if (!Owner.BelongsToUser)
            {
                Owner.OnChangeBelongToUser += OnChangeBelongToUser;
                return;
            }

            Initialize();
        }

        //--------------------------------------------------------
        private void OnChangeBelongToUser(bool belong)
        {
            // Only a change to owned adds the indicator; losing ownership removes nothing here.
            if (belong)
                Initialize();
        }

        //--------------------------------------------------------
        private void Initialize()
        {
            // The controller may hand back null, hence the null-conditional; the indicator tracks
            // the main camera's GameObject.
            var indicator = UIController.Instance.MiniMapController.AddMinimapIndicator(this, Config.indicatorPrefab);
            indicator?.Initialize(Camera.main.gameObject, true);
        }
    }
}
