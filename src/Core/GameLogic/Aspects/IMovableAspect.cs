/*
 * Networked movement contract for a game object. It reports whether the object is moving and in
 * which direction, plus a speed factor. Fly, ghost, stop and fixed-direction states are complex
 * values, and so are the move and max-speed modifiers. Destinations can be a point or a target
 * object, and the contract also covers teleports and PhisycEffector affectors.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects
{
    public interface IMovableAspect : INetworkAspect
    {
        Action<bool> OnChangeMoving { get; set; }
        Action OnTeleported { get; set; }
        bool IsMoving { get; }
        /// <summary>
        /// Normalized direction the object moves in.
        /// </summary>
        Vector3 MovementDirection { get; }
        ComplexBoolValue IsFlyMode { get; }
        float Factor { get; }

        ComplexFloatValue MoveModificator { get; }
        ComplexFloatValue MaxSpeedModificator { get; }
        ComplexBoolValue StopModificator { get; }
        ComplexBoolValue FixedInputDirectionModificator { get; }
        ComplexBoolValue FixedDirectionModificator { get; }
        ComplexBoolValue IsGhost { get; }

        void SetDestinationTarget(IGameObject targetDestination, bool recalculatePath = false);
        void SetDestination(Vector3 newDestination, bool recalculatePath = false);
        /// <summary>
        /// Unlike recalculatePath, checkMovSpeed has no default, so every caller must choose it.
        /// </summary>
        void TeleportTo(Vector3 point, TeleportType teleportType, bool checkMovSpeed);
        void AppendPhisycAffector(PhisycEffector affector);

        void DisposeWarpEffect(int hashSet);

        float MoveSpeedSynchronical { get; }
    }
}
