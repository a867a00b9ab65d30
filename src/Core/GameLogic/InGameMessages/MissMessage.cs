/*
 * Shows a floating "miss" text where an attack missed. The spot comes from a target object when
 * one is set, otherwise from a stored position. Both travel in the message: the target's net id
 * and three compressed coordinates.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;
using Assets.Scripts.UI.Common;

namespace Core.GameLogic.InGameMessages
{
    public partial class MissMessage : InGameMessage
    {
        private INetworkGameObject target;

        public INetworkGameObject Target
        {
            get => target;
            set
            {
                target = value;
                if (target != null)
                    position = target.Position;
            }
        }

        public Vector3 Position
        {
            // A live target always wins over the stored position.
            get => target?.Position ?? position;
            set => position = value;
        }

        public override MessageType Type => MessageType.MissMessage;

        protected override void SerializeData(NetworkWriter writer)
        {
            // uint.MaxValue marks that there is no target.
            writer.Write(Target?.NetId ?? uint.MaxValue);

            var position = this.Position;
            writer.Write(position.x.CompresseFloatToShort());
            writer.Write(position.y.CompresseFloatToShort());
            writer.Write(position.z.CompresseFloatToShort());
        }

        protected override void DeserializeData(NetworkReader reader)
        {
            var netId = reader.ReadUInt32();
            var x = reader.ReadInt16().DecompresseShortToFloat();
            var y = reader.ReadInt16().DecompresseShortToFloat();
            var z = reader.ReadInt16().DecompresseShortToFloat();

            // Position is set first so that a target found by net id replaces it with its current
            // position. If the lookup fails, the sent coordinates are kept.
            Position = new Vector3(x, y, z);
            if (netId != uint.MaxValue)
            {
                Target = SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(netId);
            }
        }

        protected override void SelfLogic()
        {
            // Raises the text two units above the spot.
            var position = this.Position + (Vector3.up * 2f);
            UIBattleManager.Instance?.TextManager.ShowMyDamage("miss", position, 0f);
        }
    }
}
