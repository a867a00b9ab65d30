/*
 * Config asset, created from the Other aspect-config menu, that binds IUserPerksAspect to
 * UserPerksAspect and adds no fields.
 */
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/Other/UserPerksAspect", fileName = "UserPerksAspect")]
    [System.Serializable]
    public class UserPerksAspectConfig : AspectConfigBase <IUserPerksAspect, UserPerksAspect>
    {

    }

}
