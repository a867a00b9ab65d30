/*
 * Asset-menu config for standing-still triggers. Per the editor texts, after DownTime without
 * moving, the ActionConfig actions run and the AffectorConfig affectors are applied. DownTime
 * defaults to 1. CreateAffector returns a fresh CheckMobilityAffector and ignores owner.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "CheckMobilityAffector", menuName = "Configs/AffectorsConfigs/Other/CheckMobilityAffector")]
    public class CheckMobilityAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("DownTime", "время в течении которого нужно недвигаться чтобы выполнился экшен и наложился аффектор")]
        public float DownTime = 1;
        
        [SerializeField]
        [SerializeFieldName("ActionConfig", "экшен, который накладывается, если недвигаться в течении некоторого времени")]
        public ActionConfig[] ActionConfig;
        
        /// <summary>
        /// Per its description this fires only when movement starts after affectors were imposed,
        /// not on every move.
        /// </summary>
        [SerializeFieldName("DisposeActionConfig", "экшен который вызывается если движения начато и при этом, до этого были наложены аффекторы")]
        [SerializeField]
        public ActionConfig[] DisposeActionConfig;

        [SerializeField]
        [SerializeFieldName("AffectorConfig", "аффектор который накладывается если недвигаться в течении некоторого времени")]
        public AffectorConfig[] AffectorConfig;

        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new CheckMobilityAffector(this);
        }
    }
}
