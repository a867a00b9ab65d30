/*
 * Sends a kill to the kill feed. Initialize sets the killer and victim, and SerializeData writes
 * their net ids. DeserializeData turns the ids back into objects through the game's objects
 * container, and SelfLogic hands them to the battle chat.
 */
using Assets.Scripts.UI.Chat;
using Core.GameLogic.GameObjects;
using UnityEngine.Networking;

namespace Core.GameLogic.InGameMessages
{
    /// <summary>
    /// A kill for the kill feed: the killer (may be none) and the victim by net id.
    /// </summary>
    public class InGameKillsMessage : InGameMessage
    {
        public INetworkGameObject Killer { get; private set; }
        public INetworkGameObject Victim { get; private set; }

        public override MessageType Type => MessageType.KillsMessage;

        public void Initialize(INetworkGameObject killer, INetworkGameObject victim)
        {
            Killer = killer;
            Victim = victim;
        }

        /// <summary>
        /// Two net ids; uint.MaxValue stands for none.
        /// </summary>
        protected override void SerializeData(NetworkWriter writer)
        {
            writer.Write(Killer?.NetId ?? uint.MaxValue);
            writer.Write(Victim?.NetId ?? uint.MaxValue);
        }

        protected override void DeserializeData(NetworkReader reader)
        {
            // The ids are read in the order SerializeData writes them, killer first and victim
            // second, so the two methods must change together.
            var killerId = reader.ReadUInt32();
            var victimId = reader.ReadUInt32();

            var objects = SharedSingletons.Game.ModeData.ObjectsContainer;
            Killer = killerId != uint.MaxValue ? objects.GetObject(killerId) : null;
            Victim = victimId != uint.MaxValue ? objects.GetObject(victimId) : null;
        }

        protected override void SelfLogic()
        {
            // When there is no killer, the config passed is null too.
            UIBattleChat.ShowKill(Killer, Victim, Killer?.GameObjectConfig);
        }
    }
}
