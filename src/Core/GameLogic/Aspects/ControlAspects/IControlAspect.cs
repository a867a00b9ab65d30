/*
 * Declares a controlled unit's input and the calls that send its movement and messages. Move and
 * fire input, fire facing, and movement direction or position come with change callbacks. Position
 * callbacks also carry a channel type and a movement mode. A stun flag, cast-direction callbacks,
 * selling an object and resubmits complete the aspect, and a second aspect sends in-game messages
 * to the server.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.ControlAspects
{
    public interface IControlAspect : IAspect, IReleasable
    {
        bool HasMoveInput { get; }
        Action<bool> OnChangeMoveInput { get; set; }
        bool HasFireInput { get; }
        Action<bool> OnChangeFireInput { get; set; }
        Vector3 fireFacingDirection { get; }
        Action<Vector3> OnCahngeFireDirection { get; set; }
        Action<Vector3, float> OnChangeMovementDirection { get; set; }
        Action<Vector3, float, TransferMovementPositionType, Movable.Helpers.ModeOfMovement> OnChangeMovementPosition { get; set; }
        ComplexBoolValue IsUnderStun { get; }
        Action OnCastDirectionStarted { get; set; }
        Action OnCastDirectionFinished { get; set; }
        void SellObject(IGameObject objectToSell);
        void ResubmitMovementDirection();
        /// <summary>
        /// Sends a movement position again, on the reliable channel.
        /// </summary>
        void ResubmitMovementPosition(Vector3 position, float time, byte modeOfMovement);
    }

    public interface IInGameMessagesControlAspect : IAspect, IReleasable
    {
        void TransferMessageToServer(Core.GameLogic.InGameMessages.InGameMessage bytes);
    }

    public enum TransferMovementPositionType : byte
    {
        /// <summary>
        /// Value 0, so an unset transfer type means the unreliable channel.
        /// </summary>
        UnreliableChannel,
        ReliableChannelResubmitPosition,
    }
}
