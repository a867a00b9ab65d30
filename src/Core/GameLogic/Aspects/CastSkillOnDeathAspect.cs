/*
 * Aspect for ICastSkillOnDeathAspect that only gives typed access to its CastSkillOnDeathConfig;
 * it defines no other behavior, and Release does nothing.
 */
using Core.GameLogic.Aspects.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Configures;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects
{
    public class CastSkillOnDeathAspect : BaseAspect, ICastSkillOnDeathAspect
    {
        #region properties

        private CastSkillOnDeathConfig Config
        {
            get { return GetConfig<CastSkillOnDeathConfig>(); }
        }

        #endregion

        #region api

        public override void Release()
        {
             
        }
        #endregion

      
    }
}
