using System;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Configures
{
    /// <summary>
    /// Byte values with gaps; NotReady sits between Ready and Casting, and the steps of a cast
    /// and of the cooldown after it follow their state. OffCoolDown and CoolDown are other names of
    /// Ready and InCoolDown.
    /// </summary>
    public enum SkillState : byte
    {
        Ready = 0,
        OffCoolDown = Ready,
        NotReady = 5,
        Casting = 10,
        OnCastingPrepare = 11,
        OnCastingUse = 12,
        InCoolDown = 20,
        CoolDown = InCoolDown,
        CooldownAfterUse = 21,
        InGlobalCoolDown = 30
    }

    /// <summary>
    /// A skill owned by a game object, with its state machine, cooldown and network sync.
    /// </summary>
    public interface ISkill
    {
        IGameObject Owner { get; }
        SkillConfig Config { get; }
        bool IsReady { get; }
        SkillState State { get; }
        IGameObject CurrentTarget { get; }
        float CurrentCooldownTime { get; }
        /// <summary>
        /// Raised with the skill and its new state.
        /// </summary>
        event Action<ISkill, SkillState> OnStateChange;
        void SetState(SkillState newState);
        float GetCastTime();
        /// <summary>
        /// The direction the skill is cast in from the owner's position; zero when it has none.
        /// </summary>
        Vector3 CalculateDestinationPosition(Vector3 ownerPosition);
        /// <summary>
        /// isInitialState separates the full initial snapshot from incremental updates.
        /// </summary>
        void OnCustomDeserialize(NetworkReader networkReader, bool isInitialState);
        void UpdateClient();
        void Release();
    }
}
