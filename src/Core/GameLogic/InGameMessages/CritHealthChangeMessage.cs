using UnityEngine;

namespace Core.GameLogic.InGameMessages
{
    /// <summary>
    /// A critical hit: the same data as a health change, shown marked as a crit.
    /// </summary>
    public class CritHealthChangeMessage : HealthChangeMessage
    {
        public override MessageType Type => MessageType.CritHealthChangeMessage;

        protected override void SelfLogic()
        {
            ShowText(Mathf.RoundToInt(Mathf.Abs(Value)) + "!", Position + (Vector3.up * 2f));
        }
    }
}
