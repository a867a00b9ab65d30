/*
 * Checks the money a monster's death gives its killer, chosen by the killer's group: a group
 * listed in the config gets its amount, and any other group gets the default. No battle is loaded.
 * The test swaps hand-built configs into the configs container and spawns two network objects from
 * fake initial state, then raises the death with the killer's net id and starts the money aspect.
 * With the data here, Player is listed and gets 7, while Reinforcement is not listed and gets the
 * default 2.
 */
using System.Reflection;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.Monsters;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using Core.Groups;
using Player;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests.GameLogic
{
    public class MoneyAdderOnDeathAspectTests
    {
        [Theory]
        [InlineData(ObjectGroup.Player, 7)]
        [InlineData(ObjectGroup.Reinforcement, 2)]
        public void TheKillersListedGroupGetsItsMoneyAnyOtherTheDefault(ObjectGroup killerGroup, int money)
        {
            BootScenes.Load();
            // Up to the menu, before the lobby's login reads the configs (and keeps their numbers).
            Lobby.Lobby.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == BootScenes.Menu);
            // A death-match mode is created by hand, because no battle was loaded.
            SharedSingletons.Game.ModeData = new GameObject(nameof(DeathMatchMode)).AddComponent<DeathMatchMode>();

            var moneyConfig = ScriptableObject.CreateInstance<MoneyAdderOnDeathAspectConfig>();
            moneyConfig.DefaultMoneysCount = 2;
            moneyConfig.GroupMoneys = new[]
            {
                new MoneysForGroup { KillersGroups = new[] { ObjectGroup.UserObject, ObjectGroup.Player }, MoneyCount = 7 },
            };
            // The order matters: Spawn refers to these configs by index, so 0 is the killer and 1
            // is the tower holding the death and money aspects.
            SharedSingletons.ConfigsContainer.Configs.GameObjectConfigs = new[]
            {
                Config(killerGroup),
                Config(ObjectGroup.Tower, ScriptableObject.CreateInstance<DeathAspectConfig>(), moneyConfig),
            };
            // The container numbers its configs once: it numbers these as the battle's own.
            Set(SharedSingletons.ConfigsContainer, "numbered", null);
            // The net ids given here are the ones the death call refers to.
            var killer = Spawn(netId: 1, configId: 0);
            var monster = Spawn(netId: 2, configId: 1);

            // Passes the killer's net id, 1, as the source of the last hit.
            monster.GetComponent<DeathAspect>().RpcOnDeathWithKiller(1);
            var aspect = monster.GetComponent<MoneyAdderOnDeathAspect>();
            aspect.StartAspect(); // it reads the owner's last hit as it starts

            // Equals is called on the killer, which checks that the death recorded this object as
            // the source.
            Assert.True(killer.Equals(aspect.Owner.LastHitSource));
            Assert.Equal(money, aspect.MoneysCount);
        }

        /// <summary>A game object config as its asset reads: the groups, and the aspects, all started.</summary>
        private static GameObjectConfig Config(ObjectGroup group, params AspectConfig[] aspects)
        {
            var config = ScriptableObject.CreateInstance<GameObjectConfig>();
            var groups = ScriptableObject.CreateInstance<ObjectGroupsConfig>();
            groups.Groups = new[] { group };
            config.SetGroupConfig = groups;
            // Empty override arrays, so no overrider changes the config.
            config.ObjectOverriders = new ObjectOverrideInfo
            {
                ConfigOverriders = new ConfigOverridePair[0], OverridersConfigs = new BaseObjectOverridesConfig[0],
            };
            // Each aspect is wrapped as started, so the object builds it when it spawns.
            Set(config, "AspectsConfigs", System.Array.ConvertAll(aspects, a => new AspectsConfigContainer { IsStarted = true, AspectConfig = a }));
            // Empty client and server lists: only the shared aspects above are used.
            Set(config, "ClientAspectsConfigs", new AspectsConfigContainer[0]);
            Set(config, "ServerAspectsConfigs", new AspectsConfigContainer[0]);
            return config;
        }

        /// <summary>The client's spawn: a network object's prefab gets the server's initial state.</summary>
        private static NetworkObject Spawn(uint netId, short configId)
        {
            // The NetworkIdentity is added alongside, because the object's network code works
            // through it.
            var networkObject = new GameObject("NetworkObject", typeof(NetworkIdentity), typeof(NetworkObject)).GetComponent<NetworkObject>();
            var state = new NetworkWriter();
            // The fields are written in the order OnDeserialize reads them; the config id picks
            // the config by index, and the other values are all zero or false.
            state.Write(false);
            state.Write(netId);
            state.Write(configId);
            state.Write((short)0);
            state.Write(Vector3.zero);
            state.Write(Vector3.zero);
            // Passing true reads the data as the object's initial state.
            networkObject.OnDeserialize(new NetworkReader(state.ToArray()), true);
            return networkObject;
        }

        private static void Set(object target, string field, object value)
        {
            // Sets a private instance field by name; GetField returns null for a missing name, so
            // SetValue then throws a NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
