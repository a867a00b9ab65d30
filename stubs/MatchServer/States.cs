// Stand-in for the game's match server, which is not here: the server's side of the network objects, which writes
// the state that the clients' NetworkObject, aspects and time controller read in OnDeserialize, and sends their RPCs.
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Configures;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;
using static UnityHelpers.NetworkExtension.NetworkCompressionExtensions;

namespace MatchServer
{
    /// <summary>A network behaviour of the client's object whose state the server does not write.</summary>
    public sealed class NoState : NetworkBehaviour
    {
    }

    /// <summary>NetworkObject's initial state: whether it is in the pool, net id, config number, user id, position, rotation; RpcReleaseCache.</summary>
    public sealed class ObjectState : ServerState
    {
        public short Config;
        public short UserId;
        public bool Pooled { get; private set; }

        /// <summary>The object goes back to the pool (a dead unit), as the server keeps its objects for reuse.</summary>
        public void ReleaseCache()
        {
            Pooled = true;
            SendRpc(1762564640, "RpcReleaseCache", w => { });
        }

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState)
            {
                return false;
            }

            writer.Write(Pooled);
            writer.Write(netId.Value);
            writer.Write(Config);
            writer.Write(UserId);
            writer.Write(transform.position);
            writer.Write(transform.eulerAngles);
            return true;
        }
    }

    /// <summary>The server's side of a network object that sends the RPCs of the client's behaviour, as the game's weaver code writes them.</summary>
    public abstract class ServerState : NetworkBehaviour
    {
        /// <summary>The header (a zero length, message type 2), the RPC's hash, the net id, then the arguments; to one client when a target is given.</summary>
        protected void SendRpc(int hash, string name, Action<NetworkWriter> arguments, NetworkConnection target = null)
        {
            var writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write(MsgType.Rpc);
            writer.WritePackedUInt32((uint)hash);
            writer.Write(netId);
            arguments(writer);
            if (target == null)
            {
                SendRPCInternal(writer, Channels.DefaultReliable, name);
            }
            else
            {
                SendTargetRPCInternal(target, writer, Channels.DefaultReliable, name);
            }
        }
    }

    /// <summary>
    /// UserUnitRespawnControlAspect's initial state: when the player may next revive by money (at once), the revive's
    /// price (a period of the remaining wait costs its price, a tenth more for each minute of the match), the selected
    /// character, no penalties, the living unit it controls (or none yet, no respawn under way), and the character selection hidden;
    /// its RPCs.
    /// </summary>
    public sealed class RespawnState : ServerState
    {
        public const int RespawnPeriod = 10;
        public const int PeriodCost = 20;

        public short Character;
        public uint Unit;

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState)
            {
                return false;
            }

            writer.Write(true);
            writer.Write(0f);
            writer.Write(RespawnPeriod);
            writer.Write(PeriodCost);
            writer.Write(60f);
            writer.Write(0.1f);
            writer.Write(0f);
            writer.Write(Character);
            writer.Write(0);
            writer.Write(Unit != 0);
            if (Unit != 0)
            {
                writer.Write(Unit);
            }
            else
            {
                writer.Write(false);
                writer.Write(0f);
                writer.Write(0f);
            }

            writer.Write(false);
            return true;
        }

        /// <summary>RpcSetUnitNetworkId: the unit the user object controls.</summary>
        public void SetUnit(uint unit)
        {
            Unit = unit;
            SendRpc(901957992, "RpcSetUnitNetworkId", w => w.Write(unit));
        }

        /// <summary>RpcStartRespawn (the match time it starts at, its length, the character's penalties), and the character selection shown.</summary>
        public void StartRespawn(float start, float length, byte penalties)
        {
            Unit = 0;
            SendRpc(422339787, "RpcStartRespawn", w => { w.Write(start); w.Write(length); w.Write(penalties); });
            ShowSelectCharacter(true);
        }

        /// <summary>RpcShowSelectCharacterBlock.</summary>
        public void ShowSelectCharacter(bool show)
        {
            SendRpc(444635266, "RpcShowSelectCharacterBlock", w => w.Write(show));
        }

        /// <summary>TargetSyncNextRespawnByMoneyTime: the match time from which the player may revive by money again.</summary>
        public void SyncNextRespawnByMoneyTime(NetworkConnection target, float time)
        {
            SendRpc(1729695277, "TargetSyncNextRespawnByMoneyTime", w => w.Write(time), target);
        }

        /// <summary>RpcChangeCharacter: the character the player plays from its next respawn.</summary>
        public void ChangeCharacter(short character)
        {
            Character = character;
            SendRpc(245432532, "RpcChangeCharacter", w => w.Write(character));
        }
    }

    /// <summary>
    /// ClassicMovableAspect's state (its serializable values in the aspect's order: the modifiers, then the server's
    /// position, the direction, the speed and the mode of movement), sent when the unit is told to move; the server
    /// copy walks as it is told.
    /// </summary>
    public sealed class MovableState : NetworkBehaviour
    {
        /// <summary>The mask bits of the position, direction, speed and mode of movement.</summary>
        private const ushort Movement = 0x780;

        public float Speed;
        public Vector3 Direction { get; private set; }

        public void Move(Vector3 direction)
        {
            Direction = direction.normalized;
            SetDirtyBit(1);
        }

        private void Update()
        {
            transform.position += Direction * Speed * Time.deltaTime;
        }

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (initialState)
            {
                writer.Write(1f);
                writer.Write(1f);
                for (int i = 0; i < 5; i++)
                {
                    writer.Write(false);
                }
            }
            else
            {
                writer.Write(Movement);
            }

            new SerializableCompressedVector3(transform.position).Serialize(writer);
            new SerializableCompressedVector3(Direction).Serialize(writer);
            writer.Write(Speed);
            writer.Write((byte)0);
            if (initialState)
            {
                writer.Write(false);
            }

            return true;
        }
    }

    /// <summary>
    /// HealthAspect's state (its serializable values: the max health, the extra health and the health), sent when the
    /// game's rules change the health; RpcCurrentHealth.
    /// </summary>
    public sealed class HealthState : ServerState
    {
        public float MaxHealth;
        private ushort health;

        public ushort Health
        {
            get { return health; }
            set { health = value; SetDirtyBit(1); }
        }

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (initialState)
            {
                writer.Write(MaxHealth);
                writer.Write(0f);
            }
            else
            {
                writer.Write((byte)4);
            }

            writer.Write(health);
            if (initialState)
            {
                writer.Write(false);
            }

            return true;
        }

        /// <summary>RpcCurrentHealth: the health at once, as a full float.</summary>
        public void SetCurrentHealth(float value)
        {
            SendRpc(146656843, "RpcCurrentHealth", w => w.Write(value));
        }
    }

    /// <summary>ReceiveAffectorAspect's initial state (no affectors) and its RPCs: an affector the game's rules impose, and its end.</summary>
    public sealed class AffectorsState : ServerState
    {
        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (initialState)
            {
                writer.Write(true);
                writer.Write((byte)0);
            }

            return initialState;
        }

        /// <summary>RpcImposeAffector: the affector's config number, its hash, the caster's net id (0: none), its stacks and its life time.</summary>
        public void Impose(short config, int hash, uint caster, int stacks, float lifeTime)
        {
            SendRpc(212883378, "RpcImposeAffector", w => { w.Write(config); w.Write(hash); w.Write(caster); w.Write(stacks); w.Write(lifeTime); });
        }

        public void Dispose(short config, int hash)
        {
            SendRpc(1948516978, "RpcDisposeAffector", w => { w.Write(config); w.Write(hash); });
        }
    }

    /// <summary>
    /// FireControlAspect's state (firing and rotating allowed; the first gun, not firing, no targets) and its RPCs: the
    /// firing the player asks for, and what the game's rules send (a gun's fire phases, its ammo, the target).
    /// </summary>
    public sealed class FireState : ServerState
    {
        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (initialState)
            {
                writer.Write(true);
                writer.Write(true);
                writer.Write(true);
                writer.Write((byte)0);
                writer.Write(false);
                writer.Write(0);
            }

            return initialState;
        }

        public void SetFiring(bool firing)
        {
            SendRpc(1657084253, "RpcSyncIsFiring", w => w.Write(firing));
        }

        public void Phase(byte gun, FirePhase phase)
        {
            SendRpc(415208981, "RpcSychFirePhase", w => { w.Write(gun); w.Write((byte)phase); });
        }

        public void Ammo(byte gun, short bullets)
        {
            SendRpc(85765465, "RpcSynchAmmoCount", w => { w.Write(gun); w.Write(bullets); });
        }

        /// <summary>The target the gun aims at (0: none).</summary>
        public void Target(uint target)
        {
            SendRpc(1789985592, "RpcSyncTargetNetworkId", w => w.Write(target));
        }
    }

    /// <summary>
    /// CastSkillsAspect's state (the reload and global cooldown modifiers at 1, then each skill of the unit: ready, no
    /// direction, when its cooldown ends, no target; an energy skill's energy, gained at its rate per second since the
    /// unit came, and the rate; a consumable's uses), a skill's cooldown when the game's rules set it, and RpcOnSkillStateChange.
    /// </summary>
    public sealed class SkillsState : ServerState
    {
        public readonly Dictionary<short, float> CooldownEnds = new Dictionary<short, float>();
        /// <summary>The uses left of each consumable.</summary>
        public readonly Dictionary<short, int> Uses = new Dictionary<short, int>();
        private readonly float since = Time.time;
        private short changed = -1;

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (initialState)
            {
                writer.Write(1f);
                writer.Write(1f);
                writer.Write(true);
            }
            else
            {
                writer.Write((byte)0);
            }

            var skills = initialState ? CooldownEnds.Keys.ToArray() : new[] { changed };
            writer.Write((byte)skills.Length);
            foreach (short skill in skills)
            {
                writer.Write(skill);
                if (initialState)
                {
                    writer.Write((byte)SkillState.Ready);
                }

                Vector3.zero.ToCompressedVectorDirectionXYZ().Serialize(writer);
                writer.Write(CooldownEnds[skill]);
                writer.Write(false);
                switch (SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(skill))
                {
                    case SkillEnergyConfig energy:
                        writer.Write(Mathf.Min(SkillEnergy.MAX_ENERGY_VALUE, (Time.time - since) * energy.EnergyPerSecond));
                        writer.Write(energy.EnergyPerSecond);
                        break;
                    case SkillConsumableConfig _:
                        writer.Write(Uses[skill]);
                        break;
                }
            }

            return true;
        }

        /// <summary>The skill's state, and the match time its cooldown ends at.</summary>
        public void SetState(short skill, SkillState state, float cooldownEnd)
        {
            CooldownEnds[skill] = cooldownEnd;
            changed = skill;
            SetDirtyBit(1);
            SendRpc(2086137652, "RpcOnSkillStateChange", w => { w.Write(skill); w.Write((byte)state); });
        }
    }

    /// <summary>
    /// FogOfWarActorAspect's state (not invisible; the teams that see the object: its own, until the game's rules say
    /// otherwise) and RpcForceSynch, the teams that see it now.
    /// </summary>
    public sealed class FogState : ServerState
    {
        public Team Team;

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (initialState)
            {
                writer.Write(false);
                writer.Write(true);
                writer.Write(new HashSet<Team> { Team }.SerializeHashSet());
            }

            return initialState;
        }

        public void SeenBy(params Team[] teams)
        {
            SendRpc(1448428711, "RpcForceSynch", w => w.Write(new HashSet<Team>(teams).SerializeHashSet()));
        }
    }

    /// <summary>The control aspect's state: whether the player's input is stunned.</summary>
    public sealed class ControlState : NetworkBehaviour
    {
        private bool stunned;

        public bool Stunned
        {
            get { return stunned; }
            set { stunned = value; SetDirtyBit(1); }
        }

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState)
            {
                writer.Write((byte)1);
            }

            writer.Write(stunned);
            if (initialState)
            {
                writer.Write(false);
            }

            return true;
        }
    }

    /// <summary>TeamAspect's initial state: the team of the player the object belongs to.</summary>
    public sealed class TeamState : NetworkBehaviour
    {
        public Team Team;

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState)
            {
                return false;
            }

            writer.Write(true);
            writer.Write((byte)Team);
            return true;
        }
    }

    /// <summary>UserDataAspect's counters (money, kills, deaths, towers and reinforcements killed), sent when they change.</summary>
    public sealed class UserDataState : NetworkBehaviour
    {
        private readonly short[] counters = new short[5];

        public short Money
        {
            get { return counters[0]; }
            set { Set(0, value); }
        }

        public short Kills
        {
            get { return counters[1]; }
            set { Set(1, value); }
        }

        public short Deaths
        {
            get { return counters[2]; }
            set { Set(2, value); }
        }

        private void Set(int index, short value)
        {
            counters[index] = value;
            SetDirtyBit(1u << index);
        }

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState)
            {
                writer.Write((byte)syncVarDirtyBits);
            }

            for (int i = 0; i < counters.Length; i++)
            {
                if (initialState || (syncVarDirtyBits & (1u << i)) != 0)
                {
                    writer.Write(counters[i]);
                }
            }

            if (initialState)
            {
                writer.Write(false);
            }

            return true;
        }
    }

    /// <summary>The battle scene's TimeController: the pause, then the match clock (InGameTime's variables); RpcSetPause.</summary>
    public sealed class TimeState : NetworkBehaviour
    {
        /// <summary>The hash that TimeController registers its RpcSetPause under.</summary>
        private const int RpcSetPause = 1839247017;

        public float GameLength;
        private bool paused;

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState)
            {
                return false;
            }

            writer.Write(paused);
            writer.Write(true);
            writer.Write(false);
            writer.Write(Server.MatchTime);
            writer.Write(0f);
            writer.Write(false);
            writer.Write(GameLength);
            return true;
        }

        public void SetPause(bool value)
        {
            paused = value;
            var writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write(MsgType.Rpc);
            writer.WritePackedUInt32((uint)RpcSetPause);
            writer.Write(netId);
            writer.Write(value);
            SendRPCInternal(writer, Channels.DefaultReliable, "RpcSetPause");
        }
    }

    /// <summary>
    /// The battle scene's InGameMessagesController: RpcSendMessage, a message's bytes to every player, and
    /// TargetSendMessage, to one player.
    /// </summary>
    public sealed class MessagesState : ServerState
    {
        public void SendToAll(byte[] message)
        {
            SendRpc(2045718731, "RpcSendMessage", w => w.WriteBytesFull(message));
        }

        public void SendTo(NetworkConnection target, byte[] message)
        {
            SendRpc(1873521096, "TargetSendMessage", w => w.WriteBytesFull(message), target);
        }
    }

    /// <summary>The mode's water of the two teams, which the game's rules (played by a test) change, and the team it makes the winner.</summary>
    public abstract class ModeState : NetworkBehaviour
    {
        protected readonly int[] counts = new int[2];

        public abstract Team Winner { get; }

        public void SetWater(int team0, int team1)
        {
            counts[0] = team0;
            counts[1] = team1;
            SetDirtyBit(1);
        }

        /// <summary>The first state's values before the teams' water, and after it.</summary>
        protected abstract void WriteBefore(NetworkWriter writer);

        protected abstract void WriteAfter(NetworkWriter writer);

        /// <summary>The first state; later a mask (the water) and the teams' water.</summary>
        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (initialState)
            {
                WriteBefore(writer);
            }
            else
            {
                writer.Write((byte)1);
            }

            writer.Write(counts[0]);
            writer.Write(counts[1]);
            if (initialState)
            {
                WriteAfter(writer);
            }

            return true;
        }
    }

    /// <summary>
    /// The death match's CollectedWaterController: the water a team needs to win, the water a point gives, each team's
    /// water and modifiers and the seconds between the ticks; later each team's water when it changes. The team that
    /// has the water to win wins.
    /// </summary>
    public sealed class WaterState : ModeState
    {
        public const int WaterToWin = 100;

        public override Team Winner => counts[0] >= WaterToWin ? Team.Team0 : counts[1] >= WaterToWin ? Team.Team1 : Team.NotSetted;

        protected override void WriteBefore(NetworkWriter writer)
        {
            writer.Write(WaterToWin);
            writer.Write(5);
        }

        protected override void WriteAfter(NetworkWriter writer)
        {
            writer.Write(0);
            writer.Write(0);
            writer.Write(10);
        }
    }

    /// <summary>
    /// The water defence's WaterTicksController: each team's water at the start, the seconds between the ticks that
    /// take water, the water a tick takes, then each team's water and its loss modifiers (none); later each team's
    /// water when it changes. The team whose water runs out loses.
    /// </summary>
    public sealed class WaterTicksState : ModeState
    {
        public const int BaseWater = 100;

        public WaterTicksState()
        {
            counts[0] = counts[1] = BaseWater;
        }

        public override Team Winner => counts[0] <= 0 ? Team.Team1 : counts[1] <= 0 ? Team.Team0 : Team.NotSetted;

        protected override void WriteBefore(NetworkWriter writer)
        {
            writer.Write(BaseWater);
            writer.Write(10);
            writer.Write(2);
        }

        protected override void WriteAfter(NetworkWriter writer)
        {
            writer.Write(0);
            writer.Write(0);
        }
    }

    /// <summary>
    /// CapturablePointAspect's state: the team that holds (or takes) the point, whether it is captured, not locked, how
    /// far it is taken (no capture power; the team's share), no element state; later the team and the values, as the
    /// game's rules (played by a test) set them.
    /// </summary>
    public sealed class PointState : NetworkBehaviour
    {
        public Team Team { get; private set; } = Team.Neutral;
        public bool Captured { get; private set; }
        private float value;

        public void Set(Team team, bool captured, float captureValue)
        {
            Team = team;
            Captured = captured;
            value = captureValue;
            SetDirtyBit(1);
        }

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            // The first state's flag that the aspect's data follows; later the mask of the team and the values.
            writer.Write(initialState ? (byte)1 : (byte)3);
            writer.Write((byte)Team);
            writer.Write(Captured);
            if (initialState)
            {
                writer.Write(false);
            }

            writer.Write(value);
            writer.Write(0f);
            writer.Write(Team == Team.Team0 ? value : 0f);
            writer.Write(Team == Team.Team1 ? value : 0f);
            if (initialState)
            {
                writer.Write((byte)0);
            }

            return true;
        }
    }

    /// <summary>BuildableTowersAreaAspect's first state (the nodes that towers stand on) and RpcAddOccupiedNode, a node that a tower takes.</summary>
    public sealed class AreaState : ServerState
    {
        private readonly List<int> occupied = new List<int>();

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (initialState)
            {
                writer.Write(true);
                writer.Write((byte)occupied.Count);
                occupied.ForEach(writer.Write);
            }

            return initialState;
        }

        public void Occupy(int node)
        {
            occupied.Add(node);
            SendRpc(158151924, "RpcAddOccupiedNode", w => w.WritePackedUInt32((uint)node));
        }
    }

    /// <summary>
    /// The roster (InGameUsersMessage's layout): the count, then each user: id, PlayFab id, a player, team, name, rank,
    /// the selected character and the characters brought, each with its first gun, its abilities, towers,
    /// reinforcements and consumables and no clothes, and no upgrades.
    /// </summary>
    public sealed class RosterMessage : MessageBase
    {
        public List<Server.User> Users;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(Users.Count);
            foreach (Server.User user in Users)
            {
                writer.Write(user.UniqueId);
                writer.Write(user.PlayFabId);
                writer.Write((byte)0);
                writer.Write((byte)user.Team);
                writer.Write(user.Name ?? string.Empty);
                writer.Write(user.Rank);
                writer.Write(SharedSingletons.ConfigsContainer.GetConfigNumber(user.Character));
                writer.Write((byte)user.Characters.Count);
                foreach (KeyValuePair<GameObjectConfig, short[][]> brought in user.Characters)
                {
                    writer.Write(SharedSingletons.ConfigsContainer.GetConfigNumber(brought.Key));
                    writer.Write((byte)1);
                    writer.Write(SharedSingletons.ConfigsContainer.GetConfigNumber(brought.Key.GetAspectConfigsByType<UserEquipmentAspectConfig>().First().AvaileableGunsConfigs.First()));
                    writer.Write((byte)0);
                    foreach (short[] items in brought.Value)
                    {
                        writer.Write((byte)items.Length);
                        foreach (short item in items)
                        {
                            writer.Write(item);
                        }
                    }

                    writer.Write((byte)0);
                }

                writer.Write((byte)0);
            }
        }
    }
}
