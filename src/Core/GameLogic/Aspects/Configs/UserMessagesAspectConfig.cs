/*
 * Pairs the general IAspect interface with BaseAspect and adds no settings of its own.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "UserMessagesAspect", menuName = "Configs/AspectConfigs/Observers/UserMessagesAspect")]
    [System.Serializable]
    public class UserMessagesAspectConfig : AspectConfigBase<IAspect, BaseAspect>
    {
    }
}
