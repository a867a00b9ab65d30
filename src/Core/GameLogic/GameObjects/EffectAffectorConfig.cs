/*
 * Configures an affector whose behavior comes only from the shared AffectorConfig settings.
 * CreateAffector builds the nested EffectAffector, whose start, dispose and update hooks are all
 * empty.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]    
    [CreateAssetMenu(fileName = "EffectAffector",menuName = "Configs/AffectorsConfigs/Other/EffectAffector")]
    public class EffectAffectorConfig : AffectorConfig
    {

       
       
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new EffectAffector(this);
        }

        /// <summary>
        /// Private nested type, so only this config can create it. Whatever it does comes from
        /// BaseAffector and the inherited settings.
        /// </summary>
        class EffectAffector : BaseAffector<EffectAffectorConfig>
        {
            public EffectAffector(EffectAffectorConfig config) : base(config)
            {
            }
            
            protected override void CustomStart()
            {
            }

            protected override void CustomDispose()
            {
            }

            protected override void CustomUpdate()
            {
            }
        }
    }
}
