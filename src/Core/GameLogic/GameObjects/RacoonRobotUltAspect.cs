/*
 * A unit network aspect for the robot ultimate that keeps a synced dragging flag, shows or removes
 * a movement effect as that flag changes, and lets clients draw a hook line and move the unit into
 * a ghost layer. StartAspect saves the current layer and clears the flag, and
 * InitializeSerializableVariables registers the flag and subscribes to its changes. Release
 * disposes the ultimate's dispose flag when one is held.
 */
using UnityEngine.Networking;
using UnityEngine;
using UnityHelpers;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using UnityHelpers.NetworkExtension;

namespace Core.GameLogic.GameObjects
{
    [NetworkAspectProcessor(GameObjectType.Unit)]
    public class RacoonRobotUltAspect : BaseNetworkAspect, IRacoonRobotUltAspect
    {
        #region Consts

        const float DEFAULT_HEIGHT = 1.5f;
        const float BACK_HOOK_POINT = 1f;
        const float FIND_NAVMESH_RANGE = 3f;
        const int CAST_ANGLE_COUNT = 3;

        #endregion

        #region Props

        public RacoonRobotUltAspectConfig Config => GetConfig<RacoonRobotUltAspectConfig>();
        public SerializableBool IsDragging { get; } = new SerializableBool(false, necessarilySerialize: true);

        #endregion 

        #region Fields

        UnityHelpers.DisposeFlag proccessUltimate;
        BoolModificator increaseModificatorMovement;

        int initialLayer;

        #endregion  

        #region Methods

        public override void StartAspect()
        {
            initialLayer = gameObject.layer;
            IsDragging.CurrentValue = false;
        }

        public void Activate()
        {
            
        }

        public override void Release()
        {
            // Null-conditional because the flag may never have been assigned; clearing it
            // afterwards makes a repeated Release do nothing.
            proccessUltimate?.Dispose();
            proccessUltimate = null;
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(IsDragging);
            IsDragging.OnChangeValue += IsDraggingOnChange;
        }

        private void IsDraggingOnChange(bool drag)
        {
            // The effect reference is tested as a boolean first, so nothing is shown or disposed
            // when it is unset.
            if (Config.OnMovement)
            {
                if (drag)
                {
                    // If the owner has no FX shower aspect, the call is skipped.
                    Owner.GetActiveAspect<IFxShowerAspect>()?.ShowFx(Config.OnMovement, true);
                }
                else
                {
                    Owner.GetActiveAspect<IFxShowerAspect>()?.DisposeFx(Config.OnMovement);
                }
            }
        }

        #region RPC

        [ClientRpc]
        public void RpcHookWasCreated(uint hookObjectId)
        {
            var hook = SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(hookObjectId);
            if (hook != null)
            {
                // The line runs from the hook's transform to the owner's, with the owner end
                // raised by the Y of HookLounchPointOffset; e.g. a Y of 1.2 puts that end 1.2
                // units up.
                hook.GetActiveAspect<ILineDrawVisualAspect>()
                    ?.DrawLineEffect(hook.transform, Owner.transform, Vector3.zero, Vector3.up * Config.HookLounchPointOffset.y, useColliders: false);
            }
        }

        [ClientRpc]
        private void RpcToGhostMode(bool value)
        {
            ToGhostMode(value);
        }

        private void ToGhostMode(bool value = true)
        {
            // False restores the layer saved in StartAspect, so StartAspect must have run first.
            gameObject.layer = value ? Config.GhostLayerIndex : initialLayer;
        }

        #endregion  

        #endregion  
    }
}
