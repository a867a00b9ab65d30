/*
 * Asset-menu config holding the particle config that, per its editor text, plays for as long as
 * the affector lasts. CreateAffector hands the owner to each new SiphoneVisualAffector it builds.
 */
using Core.GameLogic.Aspects;
using Core.Visual;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "SiphoneVisualAffector", menuName = "Configs/AffectorsConfigs/Other/SiphoneVisualAffector")]
    public class SiphoneVisualAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("ParticleSiphone", "конфиг партикла проигрываемого пока действует аффектор")]
        [SerializeField]
        public ParticleConfig ParticleSiphone;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new SiphoneVisualAffector(this, owner);
        }
    }
}
