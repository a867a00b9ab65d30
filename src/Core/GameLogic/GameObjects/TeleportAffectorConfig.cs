/*
 * Asset-menu config for teleporting. It holds a delay before the jump, a MoveToObject setting for
 * the condition that drives the movement, and a flag the editor says makes it teleport exactly to
 * the position. CreateAffector returns a new TeleportAffector without the owner.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "TeleportAffector", menuName = "Configs/AffectorsConfigs/Other/TeleportAffector")]
    public class TeleportAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("PreTimeTeleport", "Время перед телепортации")]
        [SerializeField]
        public float PreTimeTeleport;

        [SerializeFieldName("MoveToObject", "По какому условию будет происходить движение")]
        [SerializeField]
        public MoveToObject MoveToObject;

        [SerializeField]
        [SerializeFieldName("CheckMovSpeed", "если тру, то будем тпешить точно в позицию")]
        public bool CheckMovSpeed;

        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new TeleportAffector(this);
        }
    }
}
