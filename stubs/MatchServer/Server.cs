// Stand-in for the game's match server (a UNet server build that shares the game's messages and configs), which is
// not here: its plain part. It listens on the client settings' port through the UNet loopback, registers its game
// lobby with the back end as a game server does, takes the clients' user data, answers the server data, the roster
// and time sync, spawns the scene's network objects and each player's objects from the registered prefabs, answers
// pause requests and a leave, and ends the match after its time or when the last player leaves. The game's rules
// (damage, AI, scoring) are not here.
using System;
using System.Collections.Generic;
using System.Linq;
using Calculation;
using Core;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Configs;
using Core.GameLogic.Events;
using Core.GameLogic.GameObjects;
using Core.GameLogic.InGameMessages;
using Core.Matchmake;
using Core.Matchmaking;
using Core.Network;
using Core.Network.UnityNetworkMessages;
using Core.PlayFab;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

namespace MatchServer
{
    /// <summary>What the server is started with: where it listens, its versions, the match it plays and the prefabs it spawns.</summary>
    public sealed class Settings
    {
        public string Host;
        public int Port;
        public string BuildVersion;
        public string ServerVersion;
        public MatchType MatchType;
        public float MatchSeconds;
        public NetworkObjectPrefabsConfig Prefabs;
        /// <summary>The scene ids of the battle scene's time controller and in-game messages controller, as the scene's data gives them.</summary>
        public int TimeControllerSceneId;
        public int MessagesSceneId;
        /// <summary>The scene id of the mode's water controller (the death match's collected water, the water defence's ticks).</summary>
        public int WaterSceneId;
        /// <summary>The other network objects that the battle scene of a match type holds (capture points, towers' areas): scene id, config and team.</summary>
        public Func<MatchType, IEnumerable<(int SceneId, GameObjectConfig Config, Team Team)>> SceneObjects;
        /// <summary>The box of the battle scene's towers' area, whose nodes the towers stand on.</summary>
        public Bounds AreaBounds;
    }

    public static class Server
    {
        /// <summary>A player of the match: the user data it sent and its objects.</summary>
        public sealed class User
        {
            public short UniqueId;
            public string PlayFabId;
            public Team Team;
            public string Name;
            public int Rank;
            public GameObjectConfig Character;
            /// <summary>The characters the player brings (those it owns), each with the abilities, towers and reinforcements of its loadout, as its saved equipment lists them.</summary>
            public Dictionary<GameObjectConfig, short[][]> Characters;
            public bool CustomGame;
            public NetworkConnection Connection;
            public readonly List<GameObject> Objects = new List<GameObject>();
            /// <summary>The server's copy of the player's unit; none while it respawns.</summary>
            public GameObject Unit;
            /// <summary>The match time that a dead unit respawns at.</summary>
            public float RespawnAt;
            public UserDataState Data;
            public bool Won;
            public int NewRank;
            /// <summary>The towers and reinforcements the player bought in the match.</summary>
            public int TowersBuilt, ReinforcementsBought;
        }

        private static Settings settings;
        private static PlayFabBackEnd.GameLobby lobby;
        private static GameObject root;
        private static TimeState time;
        private static MessagesState messages;
        private static ModeState water;
        private static MatchType matchType;
        private static short nextUserId;

        public static readonly List<User> Users = new List<User>();
        /// <summary>The server's copies of the battle scene's capture points and towers' areas.</summary>
        public static readonly List<GameObject> SceneObjects = new List<GameObject>();
        public static ServerStatusOnClient Status { get; private set; }
        public static bool Paused { get; private set; }
        /// <summary>Seconds of the match played, not counting pauses.</summary>
        public static float MatchTime { get; private set; }
        public static string LobbyId => lobby?.LobbyId;

        public static void Start(Settings serverSettings)
        {
            settings = serverSettings;
            NetworkServer.Listen(settings.Port);
            NetworkServer.RegisterHandler(GameServerMsgTypes.TO_SERVER_USER_DATA, OnUserData);
            NetworkServer.RegisterHandler(GameServerMsgTypes.TO_SERVER_USER_LEAVE, OnUserLeave);
            NetworkServer.RegisterHandler(GameServerMsgTypes.TO_SERVER_PAUSE_REQUEST, OnPauseRequest);
            NetworkServer.RegisterHandler(GameServerMsgTypes.OnTimeSynch, OnTimeSynch);
            NetworkServer.RegisterHandler(MsgType.Disconnect, OnDisconnect);
            NetworkServer.RegisterHandler(MsgType.Command, OnCommand);
            root = new GameObject("MatchServer", typeof(ServerLoop));
            UnityEngine.Object.DontDestroyOnLoad(root);
            Open();
        }

        /// <summary>A new, empty match: a lobby of its own in the back end that matchmaking finds as an empty server.</summary>
        private static void Open()
        {
            foreach (User user in Users)
            {
                DestroyObjects(user);
            }

            Users.Clear();
            if (time != null)
            {
                NetworkServer.Destroy(time.gameObject);
                NetworkServer.Destroy(messages.gameObject);
                if (water != null)
                {
                    NetworkServer.Destroy(water.gameObject);
                }

                time = null;
            }

            SceneObjects.ForEach(NetworkServer.Destroy);
            SceneObjects.Clear();

            Status = ServerStatusOnClient.Matching;
            Paused = false;
            MatchTime = 0;
            lobby = new PlayFabBackEnd.GameLobby
            {
                LobbyId = Guid.NewGuid().ToString("N"),
                GameMode = PlayFabGameMode.EmptyServer.ToString(),
                BuildVersion = settings.BuildVersion,
                Region = Region.EUWest,
                ServerIPV4Address = settings.Host,
                ServerPort = settings.Port,
            };
            lobby.Tags["ServerVersion"] = settings.ServerVersion;
            lobby.Tags["GameServersRegion"] = ServerRegion();
            lobby.Tags["OpenForConnect"] = "True";
            PlayFabBackEnd.Lobbies.Add(lobby);
            Debug.Log($"Match server: lobby {lobby.LobbyId} open on {settings.Host}:{settings.Port}");
        }

        /// <summary>The server region that the title's regions list names this machine's address in.</summary>
        private static string ServerRegion()
        {
            PlayFabBackEnd.TitleData.TryGetValue("regionsInfo", out string regions);
            JToken region = regions == null ? null : JObject.Parse(regions)["regionsInfo"]?
                .FirstOrDefault(r => r["adresses"]?.Any(a => (string)a == settings.Host) == true);
            return (string)region?["id"];
        }

        private static void OnUserData(NetworkMessage message)
        {
            var data = message.ReadMessage<UserDataMessage>();
            PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(data.PlayFabId);
            if (player == null || data.AuthTicket != PlayFabBackEnd.SessionTicket || PlayFabBackEnd.LoggedIn != player)
            {
                Kick(message.conn, UserKickedMessage.KickReason.ValidationIsFailed);
                return;
            }

            if (data.CurrentLobbyAuthData?.LobbyId != lobby.LobbyId || Status == ServerStatusOnClient.Finished && Find(data.PlayFabId) == null)
            {
                Kick(message.conn, UserKickedMessage.KickReason.WrongUserDataMessage);
                return;
            }

            User user = Find(data.PlayFabId);
            if (user == null)
            {
                // The hero the player selected, when it owns it or has it in its rotation, else the first the player owns.
                player.Data.TryGetValue("SelectedCharacter", out string character);
                character = character != null && (player.Inventory.Any(i => i.ItemId == character) || InRotation(player, character))
                    ? character : player.Inventory.FirstOrDefault(i => i.ItemClass == "character")?.ItemId;
                player.Statistics.TryGetValue("rank", out int rank);
                user = new User
                {
                    UniqueId = ++nextUserId,
                    PlayFabId = data.PlayFabId,
                    Team = data.Party.GetExpectedTeamFor(data.PlayFabId) == Team.NotSetted ? Team.Team0 : data.Party.GetExpectedTeamFor(data.PlayFabId),
                    Name = player.DisplayName,
                    Rank = rank,
                    NewRank = rank,
                    Character = ConfigsContainer.GetConfig<GameObjectConfig>(character),
                    CustomGame = data.ExpectedMatchData.IsCustomGame,
                    Connection = message.conn,
                };
                user.Characters = player.Inventory.Where(i => i.ItemClass == "character").Select(i => ConfigsContainer.GetConfig<GameObjectConfig>(i.ItemId))
                    .Append(user.Character).Distinct().ToDictionary(c => c, c => Loadout(player.Data.TryGetValue(c.PlayFabId + "-equip", out string equipment) ? equipment : null, c));
                Users.Add(user);
                if (Status == ServerStatusOnClient.Matching)
                {
                    StartMatch(data.ExpectedMatchData.RequestedMatchType ?? settings.MatchType);
                }

                SpawnPlayer(user, Configs().First(c => c.GameObjectType == GameObjectType.UserObject), true);
            }

            if (user.Connection != message.conn)
            {
                // A reconnect: the player's user object belongs to its new connection.
                user.Connection = message.conn;
                user.Data.GetComponent<NetworkIdentity>().AssignClientAuthority(message.conn);
            }

            Debug.Log($"Match server: user {user.UniqueId} ({user.PlayFabId}) in the match");
            SendServerData();
            NetworkServer.SendToAll(GameServerMsgTypes.TO_CLIENT_INGAME_USERS, new RosterMessage { Users = Users });
        }

        /// <summary>Whether the hero is one of the player's free heroes of the week (the read-only "rotationInfo" that the back end keeps), until the next rotation.</summary>
        private static bool InRotation(PlayFabBackEnd.Player player, string character)
        {
            JObject rotation = player.ReadOnlyData.TryGetValue("rotationInfo", out string info) ? JObject.Parse(info) : null;
            return rotation != null && (long)rotation["nextRotationTime"] > MathHelper.ToJavaScriptMilliseconds(DateTime.UtcNow)
                && rotation["heroes"].Any(hero => (string)hero == character);
        }

        /// <summary>
        /// The config numbers of the abilities, towers, reinforcements and consumables of the player's saved equipment
        /// for the character; with none saved, the hero's own abilities, as its config lists them, and no towers,
        /// reinforcements or consumables.
        /// </summary>
        private static short[][] Loadout(string equipment, GameObjectConfig character)
        {
            IEnumerable<string> Items(string key) => equipment == null ? new string[0] : JObject.Parse(equipment)[key]?.Select(id => (string)id) ?? new string[0];
            IEnumerable<string> abilities = equipment == null
                ? character.GetAspectConfigsByType<UserEquipmentAspectConfig>().SelectMany(c => c.AvaileableSkillsConfigs).Select(s => s.PlayFabId)
                : Items("abilities");
            return new[] { abilities, Items("towers"), Items("reinforcement"), Items("consumableItems") }
                .Select(ids => ids.Select(id => ConfigsContainer.GetConfigNumber(id)).Where(n => n >= 0).ToArray()).ToArray();
        }

        /// <summary>
        /// The match is under way, of the match type its first player asked for: its lobby is a running game for the
        /// match's players, no longer an empty server.
        /// </summary>
        private static void StartMatch(MatchType type)
        {
            Status = ServerStatusOnClient.InGame;
            matchType = type;
            lobby.GameMode = matchType.PlayFabGameModeForMatchType().ToString();
            lobby.Tags["MatchType"] = matchType.ToString();
            time = SceneObject<TimeState>(settings.TimeControllerSceneId);
            time.GameLength = settings.MatchSeconds;
            NetworkServer.Spawn(time.gameObject);
            messages = SceneObject<MessagesState>(settings.MessagesSceneId);
            NetworkServer.Spawn(messages.gameObject);
            water = matchType == MatchType.WaterDefence ? SceneObject<WaterTicksState>(settings.WaterSceneId)
                : matchType == MatchType.Captured ? null : (ModeState)SceneObject<WaterState>(settings.WaterSceneId);
            if (water != null)
            {
                NetworkServer.Spawn(water.gameObject);
            }

            foreach ((int sceneId, GameObjectConfig config, Team team) in settings.SceneObjects(matchType))
            {
                SceneObjects.Add(Spawn(config, new User { Team = team }, null, false, sceneId));
            }
        }

        /// <summary>The server's copy of a network object that the battle scene holds.</summary>
        private static TState SceneObject<TState>(int sceneId) where TState : NetworkBehaviour
        {
            var scene = new GameObject(typeof(TState).Name, typeof(NetworkIdentity));
            scene.transform.SetParent(root.transform, false);
            scene.GetComponent<NetworkIdentity>().ForceSceneId(sceneId);
            return scene.AddComponent<TState>();
        }

        /// <summary>The mode's water, which the teams collect or lose as the game's rules (played by a test) say.</summary>
        public static ModeState Water => water;

        /// <summary>An in-game message (a kill, a chat line) to every player, as the game's rules send them.</summary>
        public static void SendMessageToAll(InGameMessage message)
        {
            messages.SendToAll(message.Serialize());
        }

        /// <summary>
        /// The player's user object, owned by its client, then the unit of its character, which the user object is told
        /// it controls.
        /// </summary>
        private static void SpawnPlayer(User user, GameObjectConfig userConfig, bool owned)
        {
            GameObject userObject = Spawn(userConfig, user, user.Connection, owned);
            user.Objects.Add(userObject);
            user.Data = userObject.GetComponent<UserDataState>();
            SpawnUnit(user);
        }

        /// <summary>The unit of the player's character, which the user object is told it controls.</summary>
        private static void SpawnUnit(User user)
        {
            user.Unit = Spawn(user.Character, user, user.Connection, false);
            user.Objects.Add(user.Unit);
            uint unit = user.Unit.GetComponent<NetworkIdentity>().netId.Value;
            user.Data.GetComponent<RespawnState>().SetUnit(unit);
            Debug.Log($"Match server: unit {user.Character.PlayFabId} (netId {unit}) of user {user.UniqueId}, health {user.Unit.GetComponent<HealthState>().Health}");
        }

        /// <summary>
        /// A bot joins the team (the game's AI, which is not here, would drive it; a test plays it): it is in the
        /// roster, and its user object, which the server controls, and its unit of the first hero are spawned.
        /// </summary>
        public static User AddBot(Team team)
        {
            GameObjectConfig character = Configs().First(c => c.GameObjectType == GameObjectType.Unit);
            var bot = new User { UniqueId = ++nextUserId, Team = team, Character = character };
            bot.PlayFabId = bot.Name = "Bot" + bot.UniqueId;
            bot.Characters = new Dictionary<GameObjectConfig, short[][]> { { character, Loadout(null, character) } };
            Users.Add(bot);
            NetworkServer.SendToAll(GameServerMsgTypes.TO_CLIENT_INGAME_USERS, new RosterMessage { Users = Users });
            SpawnPlayer(bot, Configs().First(c => c.name == "UserBot"), false);
            return bot;
        }

        /// <summary>
        /// The player's unit dies, as the game's rules (played by a test) decide: it is gone, and the player respawns
        /// after the given time, choosing its character meanwhile.
        /// </summary>
        public static void Kill(User user, float respawnSeconds)
        {
            user.Unit.GetComponent<ObjectState>().ReleaseCache();
            user.Unit = null;
            user.RespawnAt = MatchTime + respawnSeconds;
            user.Data.GetComponent<RespawnState>().StartRespawn(MatchTime, respawnSeconds, 0);
        }

        /// <summary>A dead player's unit comes back, of the character it chose, and the choice is hidden.</summary>
        private static void Respawn(User user)
        {
            SpawnUnit(user);
            user.Data.GetComponent<RespawnState>().ShowSelectCharacter(false);
        }

        /// <summary>
        /// An instance of the config's prefab as the clients build it, at the position given: the prefab's network
        /// behaviours, then those of the config's aspects (shared, then the client's), each written by the server's side
        /// of it; with a scene id, the scene's object of that config (its network object, then the aspects).
        /// </summary>
        private static GameObject Spawn(GameObjectConfig config, User user, NetworkConnection owner, bool owned, int sceneId = 0, Vector3 position = default)
        {
            GameObject prefab = settings.Prefabs.NetworkObjectsPrefabs.FirstOrDefault(p => sceneId == 0 && p.GetComponent<NetworkObject>().GameObjectType == config.GameObjectType);
            var types = prefab?.GetComponents<NetworkBehaviour>().Select(b => b.GetType()).ToList() ?? new List<Type> { typeof(NetworkObject) };
            foreach (AspectsConfigContainer aspect in config.GetAspects().Concat(config.GetClientAspects()))
            {
                Type type = aspect.AspectConfig?.ObjectType;
                if (type != null && typeof(NetworkBehaviour).IsAssignableFrom(type) && !types.Contains(type))
                {
                    types.Add(type);
                }
            }

            var go = new GameObject(config.name, typeof(NetworkIdentity));
            go.transform.SetParent(root.transform, false);
            go.transform.position = position;
            foreach (Type type in types)
            {
                go.AddComponent(StateOf(type));
            }

            var state = go.GetComponent<ObjectState>();
            state.Config = ConfigsContainer.GetConfigNumber(config);
            state.UserId = user.UniqueId;
            if (go.GetComponent<TeamState>() is TeamState team)
            {
                team.Team = user.Team;
            }

            if (go.GetComponent<FogState>() is FogState fog)
            {
                fog.Team = user.Team;
            }

            if (go.GetComponent<RespawnState>() is RespawnState respawn)
            {
                respawn.Character = ConfigsContainer.GetConfigNumber(user.Character);
            }

            if (go.GetComponent<HealthState>() is HealthState health)
            {
                health.MaxHealth = config.GetAspectConfigsByType<HealthAspectConfig>().First().MaxHealth.BaseValue;
                health.Health = (ushort)health.MaxHealth;
            }

            if (go.GetComponent<SkillsState>() is SkillsState skills)
            {
                // The unit's abilities, its ultimate and its consumables, each with the uses that the player owns.
                SkillConfig ultimate = config.GetAspectConfigsByType<UserEquipmentAspectConfig>().FirstOrDefault()?.UltimateSkillConfig;
                foreach (short skill in user.Characters[config][0].Concat(user.Characters[config][3]).Append(ConfigsContainer.GetConfigNumber(ultimate)).Where(n => n >= 0))
                {
                    skills.CooldownEnds[skill] = 0;
                }

                foreach (short consumable in user.Characters[config][3])
                {
                    string id = ConfigsContainer.GetConfig<SkillConfig>(consumable).PlayFabId;
                    skills.Uses[consumable] = PlayFabBackEnd.FindPlayer(user.PlayFabId)?.Inventory.FirstOrDefault(i => i.ItemId == id)?.RemainingUses ?? 0;
                }
            }

            if (go.GetComponent<UserDataState>() is UserDataState data)
            {
                data.Money = (short)config.GetAspectConfigsByType<UserDataAspectConfig>().First().StartMoneyCount;
            }

            if (go.GetComponent<MovableState>() is MovableState movable)
            {
                movable.Speed = config.GetAspectConfigsByType<ClassicMovableAspectConfig>().First().MovementSpeed.BaseValue;
            }

            if (prefab == null)
            {
                go.GetComponent<NetworkIdentity>().ForceSceneId(sceneId);
                NetworkServer.Spawn(go);
                return go;
            }

            NetworkHash128 assetId = prefab.GetComponent<NetworkIdentity>().assetId;
            if (owned)
            {
                NetworkServer.SpawnWithClientAuthority(go, assetId, owner);
            }
            else
            {
                NetworkServer.Spawn(go, assetId);
            }

            return go;
        }

        private static Type StateOf(Type clientType)
        {
            if (clientType == typeof(NetworkObject)) return typeof(ObjectState);
            if (clientType == typeof(Core.GameLogic.Aspects.UserUnitRespawnControlAspect)) return typeof(RespawnState);
            if (clientType == typeof(Core.GameLogic.Aspects.UserDataAspect)) return typeof(UserDataState);
            if (clientType == typeof(Scripts.Core.GameLogic.Aspects.TeamAspect)) return typeof(TeamState);
            if (clientType == typeof(Core.GameLogic.Aspects.ClassicMovableAspect)) return typeof(MovableState);
            if (clientType == typeof(Core.GameLogic.Aspects.HealthAspect)) return typeof(HealthState);
            if (clientType == typeof(Core.GameLogic.Aspects.FireAspects.FireControlAspect)) return typeof(FireState);
            if (clientType == typeof(Core.GameLogic.Aspects.CastSkillsAspect)) return typeof(SkillsState);
            if (clientType == typeof(Scripts.Core.GameLogic.Aspects.FogOfWarActorAspect)) return typeof(FogState);
            if (clientType == typeof(Core.GameLogic.Aspects.ReceiveAffectorAspect)) return typeof(AffectorsState);
            if (clientType == typeof(Core.GameLogic.Aspects.ControlAspects.PlayerControlAspect)) return typeof(ControlState);
            if (clientType == typeof(Core.GameLogic.Aspects.CaptureAspects.CapturablePointAspect)) return typeof(PointState);
            if (clientType == typeof(Core.GameLogic.Aspects.BuildableObjects.Towers.BuildableTowersAreaAspect)) return typeof(AreaState);
            return typeof(NoState);
        }

        private static void OnUserLeave(NetworkMessage message)
        {
            User user = Find(message.ReadMessage<UserLeaveMessage>().PlayFabId);
            if (user == null)
            {
                return;
            }

            Debug.Log($"Match server: user {user.UniqueId} left");
            bool playing = Status == ServerStatusOnClient.InGame;
            if (playing)
            {
                // Leaving a match under way: the player is let go as asked.
                Kick(message.conn, UserKickedMessage.KickReason.UserRequest);
            }

            DestroyObjects(user);
            Users.Remove(user);
            if (Users.Count > 0)
            {
                NetworkServer.SendToAll(GameServerMsgTypes.TO_CLIENT_INGAME_USERS, new RosterMessage { Users = Users });
            }
            else if (playing)
            {
                Finish();
            }
        }

        /// <summary>Only a custom game (each team has a player of the party) may be paused; the time controller tells every client.</summary>
        private static void OnPauseRequest(NetworkMessage message)
        {
            bool pause = message.ReadMessage<PauseRequestMessage>().PauseValue;
            User user = Users.FirstOrDefault(u => u.Connection == message.conn);
            if (user == null || !user.CustomGame || time == null || Status != ServerStatusOnClient.InGame)
            {
                Debug.Log($"Match server: pause {pause} refused");
                return;
            }

            Paused = pause;
            time.SetPause(pause);
        }

        private static void OnTimeSynch(NetworkMessage message)
        {
            var ping = message.ReadMessage<OnTimeSynchMessage>();
            message.conn.Send(GameServerMsgTypes.OnTimeSynch, new OnTimeSynchMessage { ClientTime = ping.ClientTime, ServerTime = Time.unscaledTime });
        }

        /// <summary>
        /// A client's command: the server keeps what it was asked and answers plainly (a unit moves as it is told); the
        /// game's rules that answer it otherwise are not here.
        /// </summary>
        private static void OnCommand(NetworkMessage message)
        {
            var command = new Command { Hash = (int)message.reader.ReadPackedUInt32(), NetId = message.reader.ReadNetworkId().Value };
            User user = Users.FirstOrDefault(u => u.Connection == message.conn);
            command.Told = user == null ? null : Answer(command.Hash, message.reader, user);
            Commands.Add(command);
            Debug.Log($"Match server: command {command.Told ?? command.Hash.ToString()} for netId {command.NetId}");
        }

        /// <summary>The plain answer to the player's command, and what the command told.</summary>
        private static string Answer(int hash, NetworkReader reader, User user)
        {
            switch (hash)
            {
                case CmdSetMovementDirection when user.Unit != null:
                    Vector3 direction = reader.ReadVector3();
                    user.Unit.GetComponent<MovableState>().Move(direction);
                    return $"CmdSetMovementDirection {direction}, unit at {user.Unit.transform.position}";
                case CmdSetFireInput when user.Unit != null:
                    // The gun fires as the player asks; its shots and reloads are the game's rules.
                    bool fire = reader.ReadBoolean();
                    user.Unit.GetComponent<FireState>().SetFiring(fire);
                    return $"CmdSetFireInput {fire}";
                case CmdSetFireDirection:
                    return $"CmdSetFireDirection {reader.ReadVector3()}";
                case CmdCastSkill:
                    return $"CmdCastSkill {reader.ReadString()}";
                case CmdChangeCharacter:
                    short character = reader.ReadInt16();
                    user.Character = ConfigsContainer.GetConfig<GameObjectConfig>(character);
                    user.Data.GetComponent<RespawnState>().ChangeCharacter(character);
                    return $"CmdChangeCharacter {user.Character.PlayFabId}";
                case CmdRespawnUserByMoney when user.Unit == null:
                    // The price is the game's rule (the client checks it); the server respawns the player as asked.
                    user.Character = ConfigsContainer.GetConfig<GameObjectConfig>(reader.ReadInt16());
                    Respawn(user);
                    return $"CmdRespawnUserByMoney {user.Character.PlayFabId}";
                case CmdSendMessageToServer:
                    // A player's message (a minimap ping) goes to the players of its team.
                    byte[] bytes = reader.ReadBytesAndSize();
                    User[] team = Users.Where(u => u.Team == user.Team && u.Connection != null).ToArray();
                    foreach (User member in team)
                    {
                        messages.SendTo(member.Connection, bytes);
                    }

                    return $"CmdSendMessageToServer {(InGameMessage.MessageType)bytes[0]} to {team.Length} player(s) of {user.Team}";
                case CmdBuyTower when user.Unit != null:
                    // The price and the place are the game's rules (the client checks them): the node is taken and the tower stands there.
                    GameObjectConfig tower = ConfigsContainer.GetConfig<GameObjectConfig>(reader.ReadString());
                    int node = reader.ReadInt32();
                    AreaState area = SceneObjects.Select(o => o.GetComponent<AreaState>()).Where(a => a != null).ElementAt(reader.ReadInt32());
                    area.Occupy(node);
                    Vector3 place = NodePosition(area, node);
                    uint built = Bought(user, tower, place);
                    user.TowersBuilt++;
                    return $"CmdBuyTower {tower.PlayFabId} on node {node} of {area.name}, tower netId {built} at {place}";
                case CmdBuyReinforcement when user.Unit != null:
                    GameObjectConfig reinforcement = ConfigsContainer.GetConfig<GameObjectConfig>(reader.ReadString());
                    string way = reader.ReadString();
                    user.ReinforcementsBought++;
                    return $"CmdBuyReinforcement {reinforcement.PlayFabId} way \"{way}\", reinforcement netId {Bought(user, reinforcement, user.Unit.transform.position)}";
                default:
                    return null;
            }
        }

        /// <summary>What the player bought, the player's own, where it is put (a tower on its node, a reinforcement where the player's unit stands): its net id.</summary>
        private static uint Bought(User user, GameObjectConfig config, Vector3 position)
        {
            GameObject bought = Spawn(config, user, null, false, position: position);
            user.Objects.Add(bought);
            return bought.GetComponent<NetworkIdentity>().netId.Value;
        }

        /// <summary>
        /// Where a node of the towers' area is, as the game lays the area out: cells of its config's size over the area's
        /// box, column by column, each node at its cell's centre on the box's top.
        /// </summary>
        private static Vector3 NodePosition(AreaState area, int node)
        {
            var config = ConfigsContainer.GetConfig<GameObjectConfig>(area.GetComponent<ObjectState>().Config)
                .GetAspectConfigsByType<Core.Aspects.Configs.CaptureConfigs.Towers.BuildableTowersAreaAspectConfig>().First();
            Vector2 cell = config.CellSize * config.CellSizeMofificator;
            Bounds box = settings.AreaBounds;
            int depth = Mathf.CeilToInt(box.size.z / cell.y);
            return new Vector3(box.min.x + (node / depth + 0.5f) * cell.x, box.max.y, box.min.z + (node % depth + 0.5f) * cell.y);
        }

        /// <summary>The hashes that the game's control aspect sends its commands under.</summary>
        private const int CmdSetMovementDirection = 116374408;
        private const int CmdSetFireInput = 776903468;
        private const int CmdSetFireDirection = 1123994081;
        private const int CmdCastSkill = 233587288;
        private const int CmdSendMessageToServer = 412506787;
        private const int CmdChangeCharacter = 2041119967;
        private const int CmdRespawnUserByMoney = 1468213456;
        private const int CmdBuyTower = 1046323542;
        private const int CmdBuyReinforcement = 628447261;

        public struct Command
        {
            public int Hash;
            public uint NetId;
            /// <summary>What the command told, as the server's log says it.</summary>
            public string Told;
        }

        /// <summary>The commands the clients sent, oldest first.</summary>
        public static readonly List<Command> Commands = new List<Command>();

        /// <summary>A dropped client keeps its place for a reconnect; a finished match opens anew when nobody is left.</summary>
        private static void OnDisconnect(NetworkMessage message)
        {
            if (Status == ServerStatusOnClient.Finished && NetworkServer.connections.All(c => c == message.conn))
            {
                Open();
            }
        }

        internal static void Update()
        {
            if (Status != ServerStatusOnClient.InGame || Paused)
            {
                return;
            }

            MatchTime += Time.unscaledDeltaTime;
            foreach (User user in Users.Where(u => u.Unit == null && MatchTime >= u.RespawnAt))
            {
                Respawn(user);
            }

            if (MatchTime >= settings.MatchSeconds)
            {
                // At the time of a capture-points match, the team that holds more points wins.
                Finish(matchType == MatchType.Captured ? PointsLeader() : Team.NotSetted);
            }
            else if (water != null && water.Winner != Team.NotSetted)
            {
                // The mode's water decides the match.
                Finish(water.Winner);
            }
        }

        /// <summary>The team that holds more of the capture points; none at equal points.</summary>
        private static Team PointsLeader()
        {
            int Held(Team team) => SceneObjects.Count(o => o.GetComponent<PointState>() is PointState point && point.Captured && point.Team == team);
            return Held(Team.Team0) > Held(Team.Team1) ? Team.Team0 : Held(Team.Team1) > Held(Team.Team0) ? Team.Team1 : Team.NotSetted;
        }

        /// <summary>
        /// The end of the match: the lobby closes, the winners (the team that the game's rules, played by a test,
        /// name; none after the match time: a draw) gain a star of rank in the back end, and the clients get the
        /// server data that says so, with each user's result.
        /// </summary>
        public static void Finish(Team winner = Team.NotSetted)
        {
            Debug.Log($"Match server: the match is over, won by {winner}");
            Status = ServerStatusOnClient.Finished;
            foreach (User user in Users)
            {
                user.Won = user.Team == winner;
                user.NewRank = user.Won ? PlayerRankCalculator.IncreaseRank(user.Rank) : user.Rank;
                PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(user.PlayFabId);
                if (player != null)
                {
                    player.Statistics["rank"] = user.NewRank;
                    CountQuests(user, player);
                }
            }

            PlayFabBackEnd.Lobbies.Remove(lobby);
            SendServerData();
            if (NetworkServer.connections.Count == 0)
            {
                Open();
            }
        }

        /// <summary>
        /// The player's quests (the read-only "quests" record) count what the player did in the match: each quest's
        /// counters of wins, kills (as the game's rules, played by a test, counted them), towers built and reinforcements
        /// bought go up by the match's.
        /// </summary>
        private static void CountQuests(User user, PlayFabBackEnd.Player player)
        {
            if (!player.ReadOnlyData.TryGetValue("quests", out string record))
            {
                return;
            }

            var done = new Dictionary<string, int>
            {
                { "wins", user.Won ? 1 : 0 }, { "kills", user.Data.Kills }, { "buildTower", user.TowersBuilt }, { "buyReinforcements", user.ReinforcementsBought },
            };
            JObject info = JObject.Parse(record);
            foreach (JObject progress in info["quests"].Select(quest => quest["progress"]).OfType<JObject>())
            {
                foreach (KeyValuePair<string, int> counter in done.Where(c => progress[c.Key] != null))
                {
                    progress[counter.Key] = (int)progress[counter.Key] + counter.Value;
                }
            }

            player.ReadOnlyData["quests"] = info.ToString(Newtonsoft.Json.Formatting.None);
        }

        private static void SendServerData()
        {
            NetworkServer.SendToAll(GameServerMsgTypes.TO_CLIENT_SERVER_DATA, new ServerDataMessage
            {
                ServerData = new ServerData
                {
                    ServerStatus = Status,
                    MatchTypeInfo = new MatchTypeInfo { ServerHasMatchType = true, MatchType = matchType },
                    EmptyLobbyData = new ServerLobbyData { LobbyId = lobby.LobbyId, PlayFabGameMode = PlayFabGameMode.EmptyServer },
                    CurrentLobbyData = new ServerLobbyData { LobbyId = lobby.LobbyId, PlayFabGameMode = (PlayFabGameMode)Enum.Parse(typeof(PlayFabGameMode), lobby.GameMode) },
                    Users = Users.Select(u => new ServerUserData { PlayFabId = u.PlayFabId, Team = u.Team, Won = u.Won, PreviousRank = u.Rank, NewRank = u.NewRank }).ToArray(),
                    IsCustomGame = Users.Any(u => u.CustomGame),
                },
            });
        }

        private static void Kick(NetworkConnection connection, UserKickedMessage.KickReason reason)
        {
            Debug.Log($"Match server: kick ({reason})");
            connection.Send(GameServerMsgTypes.TO_CLIENT_KICK_MESSAGE, new UserKickedMessage { Reason = reason });
        }

        private static void DestroyObjects(User user)
        {
            foreach (GameObject go in user.Objects.Where(o => o != null))
            {
                NetworkServer.Destroy(go);
            }

            user.Objects.Clear();
        }

        private static User Find(string playFabId)
        {
            return Users.FirstOrDefault(u => u.PlayFabId == playFabId);
        }

        /// <summary>The game's configs, numbered as on the clients: the server is built from the same assets.</summary>
        private static ConfigsContainer ConfigsContainer => SharedSingletons.ConfigsContainer;

        private static IEnumerable<GameObjectConfig> Configs()
        {
            return ConfigsContainer.Configs.GameObjectConfigs;
        }
    }

    /// <summary>The server's frame.</summary>
    internal sealed class ServerLoop : MonoBehaviour
    {
        private void Update()
        {
            Server.Update();
        }
    }
}
