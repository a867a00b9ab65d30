/*
 * Declares the respawn controller for a user's unit, a network aspect with its own serializer. It
 * holds the selected character config, respawn state and next respawn time. It switches
 * characters, respawns for money, and raises callbacks for unit creation, destruction and death,
 * paid respawn, character change and respawn change.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityHelpers.NetworkExtension;

namespace Core.GameLogic.Aspects
{
    public enum UserUnitRespawnType
    {
        Player
    }

    public interface IUnitRespawnControlAspect : INetworkAspect, ISerializer
    {
        void SwitchCharacter(GameObjectConfig characterConfig);
        GameObjectConfig SelectedCharacter { get; }
        bool IsRespawning { get; }
        float NextRespawnTime { get; }
        Action OnUnitCreated { get; set; }
        Action OnUnitDestroyed { get; set; }
        Action<IGameObject> OnUnitDeath { get; set; }
        Action<GameObjectConfig> OnRespawnByMoney { get; set; }
        Action<GameObjectConfig> OnChangeCharacter { get; set; }
        Action<bool> OnChangeRespawn { get; set; }
        IGameObject GetDependentObject(UserUnitRespawnType unitRespawnType);
        void RespawnByMoney(GameObjectConfig characterId);
    }
}
