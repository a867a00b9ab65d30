/*
 * Asset-menu config for the tongue visual, made of a particle config, a line lifetime and a
 * personal offset. CreateAffector passes the owner into each new TongueVisualAffector.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs.TargetingSystem;
using Core.Visual;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "TongueVisualAffector", menuName = "Configs/AffectorsConfigs/Other/TongueVisualAffector")]
    public class TongueVisualAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("TracePrefab", "Визуал")]
        [SerializeField]
        public ParticleConfig TracePrefab;
        
        /// <summary>
        /// Defaults to 0.2. Per its editor text it should equal the frame count times the per-frame
        /// delay, for example 4 frames at 0.05 each give 0.2.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("LifeTimeLine", "Время жизни должно соответствовать количеству фреймов умноженных на их делей")]
        public float LifeTimeLine = 0.2f;
        
        [SerializeField]
        [SerializeFieldName("Offset", "офсет")]
        public PersonalOffsetConfig Offset;

        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new TongueVisualAffector(this, owner);
        }
    }
}
