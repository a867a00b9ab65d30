/*
 * Configures UserUIAspect for IUserUIAspect with input options, a silence flag and key-code
 * settings.
 */
using Core.CombineValue;
using Models;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "UserUIAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/UserUIAspect", order = 1)]
    [System.Serializable]
    
    public class UserUIAspectConfig : AspectConfigBase<IUserUIAspect, UserUIAspect>
    {
        /// <summary>
        /// Both input options default to false.
        /// </summary>
        public bool useKeyBinds = false;
        
        public bool useSpecialAttackJoystick = false;
        
        
        /// <summary>
        /// Starts with BaseValue false, so the UI begins without silence.
        /// </summary>
        public CombineBoolData SilenceData = new CombineBoolData()
        {
            BaseValue = false
        };

        /// <summary>
        /// Starts as a new KeyCodesInfo rather than null.
        /// </summary>
        public KeyCodesInfo KeyCodesInfo = new KeyCodesInfo();
    }
}
