using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Condition asset that passes only when the caster's active gun has the chosen gun config as
    /// its prototype.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "CheckActiveGunConditionConfig", menuName = "Configs/Condition/CheckActiveGunConditionConfig")]
    [SerializeConfigInfo("Проверяет соответствие активному оружию")]
    public class CheckActiveGunConditionConfig : ConditionConfig
    {
        [SerializeField]
        [SerializeFieldName("ActiveGun", "оружие, которое должно быть установлдено")]
        public GunConfig ActiveGun;

        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            // Compares the active gun's Prototype with the field's PlayFabId, so any gun asset
            // whose prototype is the chosen config matches.
            return caster.GetActiveAspect<IFireControlAspect>().ActiveGun.GunConfig.Prototype == ActiveGun.PlayFabId;
        }
    }
}
