/*
 * Holds the tuning values for a per-tick money aspect, and the base type parameters pair
 * IMoneyAdderPerTick with AddMoneyOnTickAspect.
 */
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "AddMoneyPerTickAspectConfig", menuName = "Configs/AspectConfigs/MoneyAspects/AddMoneyPerTickAspectConfig")]
    [System.Serializable]
    public class AddMoneyPerTickAspectConfig : AspectConfigBase<IMoneyAdderPerTick, AddMoneyOnTickAspect>
    {
        [SerializeField]
        public float TimeDelay = 5;
        
        [SerializeField]
        public int MoneyToPlayer = 3;
        
        [SerializeField]
        public int MoneyToAI = 6;
    }
}
