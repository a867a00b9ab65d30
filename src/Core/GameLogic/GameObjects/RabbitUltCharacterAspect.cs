/*
 * A unit network aspect that, on start, squares the configured minimum serf distance, creates a
 * 0.1-second update timeout, resets the last point and both point lists, and moves the object onto
 * the configured layer after saving the old one. Release puts the saved layer back, so StartAspect
 * must run before Release. A client RPC resolves two network ids and draws a line effect between
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    [NetworkAspectProcessor(GameObjectType.Unit)]
    public class RabbitUltCharacterAspect : BaseNetworkAspect, IRabbitUltCharacterAspect
    {
        private const float DISTANCE_CHECK_TIMEOUT = .1f;

        public RabbitUltCharacterAspectConfig Config
        {
            get { return GetConfig<RabbitUltCharacterAspectConfig>(); }
        }

        private Aspects.UpdateTimeout distanceCheckTimeout;
        private float sqrMinDistancePlaced;
        private INetworkGameObject lastSerfPoint;
        private List<INetworkGameObject> serfPoints, triggerPoints;

        private int initialLayer;

        public override void StartAspect()
        {
            // Kept squared for comparison against squared distances, e.g. SerfMinDistance 2 gives
            // 4.
            sqrMinDistancePlaced = Mathf.Pow(Config.SerfMinDistance, 2);
            distanceCheckTimeout = new Aspects.UpdateTimeout(DISTANCE_CHECK_TIMEOUT);
            lastSerfPoint = null;

            serfPoints = new List<INetworkGameObject>();
            triggerPoints = new List<INetworkGameObject>();

            // Saved before the layer is overwritten on the next line so Release can restore it.
            initialLayer = gameObject.layer;
            gameObject.layer = Config.LayerIndex;
        }

        public override void Release()
        {
            gameObject.layer = initialLayer;
        }

        private void Update()
        {
        }

        [ClientRpc]
        public void RpcAttractPoints(uint point1, uint point2)
        {
            var go1 = SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(point1);
            var go2 = SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(point2);

            // Either id may not resolve on this client; the line is drawn only when both do,
            // running from the second object to the first.
            if (go1 != null && go2 != null)
            {
                go2.GetActiveAspect<Aspects.ILineDrawVisualAspect>().DrawLineEffect(go2.Position, go1.Position);
            }
        }
    }
}
