using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;
using Assets.Scripts.UI.Common;

namespace Core.GameLogic.InGameMessages
{
    /// <summary>
    /// A change of a target's health shown as floating text: negative values are damage, positive
    /// ones healing. The position is kept for when the target is gone on the receiving side.
    /// </summary>
    public class HealthChangeMessage : InGameMessage
    {
        private INetworkGameObject target;
        private Vector3 position;

        public float Value { get; private set; }

        public INetworkGameObject Target => target;

        public Vector3 Position => target?.Position ?? position;

        public override MessageType Type => MessageType.HealthChangeMessage;

        public void Initialize(INetworkGameObject changedObject, float value)
        {
            target = changedObject;
            position = changedObject?.Position ?? Vector3.zero;
            Value = value;
        }

        /// <summary>
        /// Target net id (uint.MaxValue for none), the value, then the position packed into shorts.
        /// </summary>
        protected override void SerializeData(NetworkWriter writer)
        {
            writer.Write(target?.NetId ?? uint.MaxValue);
            writer.Write(Value);

            var currentPosition = Position;
            writer.Write(currentPosition.x.CompresseFloatToShort());
            writer.Write(currentPosition.y.CompresseFloatToShort());
            writer.Write(currentPosition.z.CompresseFloatToShort());
        }

        protected override void DeserializeData(NetworkReader reader)
        {
            var netId = reader.ReadUInt32();
            Value = reader.ReadSingle();
            var x = reader.ReadInt16().DecompresseShortToFloat();
            var y = reader.ReadInt16().DecompresseShortToFloat();
            var z = reader.ReadInt16().DecompresseShortToFloat();

            position = new Vector3(x, y, z);
            target = netId != uint.MaxValue ? SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(netId) : null;
        }

        protected override void SelfLogic()
        {
            // Like the miss text, raised 2 units above the point.
            ShowText(Mathf.RoundToInt(Mathf.Abs(Value)).ToString(), Position + (Vector3.up * 2f));
        }

        protected void ShowText(string text, Vector3 textPosition)
        {
            var textManager = UIBattleManager.Instance?.TextManager;
            if (textManager == null)
                return;

            if (Value < 0f)
            {
                textManager.ShowMyDamage(text, textPosition, Value);
            }
            else
            {
                textManager.ShowMyHeal("+" + text, textPosition, Value);
            }
        }
    }
}
