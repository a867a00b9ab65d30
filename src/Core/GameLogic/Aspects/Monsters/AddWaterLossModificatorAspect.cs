/*
 * Monster aspect whose server-side death handler looks up the owner's IDealEffectAspect and logs
 * an error when there is none. Its config asset holds a modifier duration, where 15*60 evaluates
 * to 900, and a modifier value of 4.
 */
using UnityEngine;
using Core.GameLogic;
using Core.GameLogic.Configures;
using Core.GameLogic.Aspects.Monsters;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Aspects.Configs;
using EffectActions.DealEffect;

namespace Core.GameLogic.Aspects.Monsters
{
    public partial class AddWaterLossModificatorAspect : BaseMonsterAspect, IWaterLossModificator
    {
        private AddWaterLossModificatorAspectConfig Config
        {
            get { return GetConfig<AddWaterLossModificatorAspectConfig>(); }
        }

        public override void OnDeathServer(IGameObject lastHit)
        {
            IDealEffectAspect damageAspect = Owner.GetActiveAspect<IDealEffectAspect>();

            if (damageAspect == null)
            {
                Debug.LogError("IDealEffectAspect не найден");
                return;
            }
                        
           

        }



    }



}



namespace Core.GameLogic.Aspects
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/MonstersConfigs/AddWaterLossModificatorAspect", fileName = "AddWaterLossModificatorAspect")]
    [System.Serializable]
    public class AddWaterLossModificatorAspectConfig : AspectConfigBase<IWaterLossModificator, AddWaterLossModificatorAspect>
    {
        /// <summary>
        /// The default of 15*60 evaluates to 900.
        /// </summary>
        public float ModificatorDuration = 15*60;
        public int ModificatorValue = 4;

    }

}
