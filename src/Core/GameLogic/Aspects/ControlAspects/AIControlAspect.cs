/*
 * Gives AI-driven units and user objects a control aspect whose control hooks do nothing: event
 * subscription, movement resubmission and skill casting are empty, and selling only logs an error.
 * Network serialization passes straight through to the base class.
 */
using System.Collections.Generic;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;
using Core.GameLogic.Aspects.Configs.AIConfigs;

namespace Core.GameLogic.Aspects.ControlAspects
{
    /// <summary>
    /// The attribute ties this aspect to the Unit and UserObject game object types.
    /// </summary>
    [NetworkAspectProcessor(
        GameObjectType.Unit,
        GameObjectType.UserObject
    )]
    public class AIControlAspect : BaseControlAspect
    {
        /// <summary>
        /// The expression body calls GetConfig on every access instead of caching the config.
        /// </summary>
        private AIControlAspectConfig Config => GetConfig<AIControlAspectConfig>();

        #region Unity

        public override void AllAspectsStarted()
        {
            //do nothing 
        }

        protected override void SubscribeEvents() {  }

        protected override void UnsubscribeEvents() {  }

        #endregion

        #region Implementation IControlAspect

        public override void SellObject(IGameObject objectToSell)
        {
            // Logs the error and returns without selling anything.
            Debug.LogError("IControll.SellObject - skip for client AI!!!");
        }

        public override void ResubmitMovementDirection() { }
        public override void ResubmitMovementPosition(Vector3 position, float time, byte modeOfMovement) { }

        #endregion

        #region Implementation of IPoolElement

        public override void Release()
        {
            base.Release();
        }

        #endregion

        public void CastSkill(
            SkillConfig skillConfig,
            Dictionary<string, object> data,
            bool castSkillImmediately)
        {
        }

        #region NetworkSerialization

        private void UNetVersion()
        {
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            var result = false;

            var baseResult = base.OnSerialize(writer, forceAll);

            // Because result starts false, this equals the base result; a base return of true
            // yields true, which UNet reads as changed data written.
            result = result || baseResult;

            return result;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            // Reads only the base state, mirroring OnSerialize.
            base.OnDeserialize(reader, initialState);
        }

        #endregion
    }
}
