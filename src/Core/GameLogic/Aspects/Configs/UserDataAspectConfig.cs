/*
 * Asset config for the user data aspect, holding the starting money amount as an integer.
 */
using UnityEngine;


namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "UserDataAspect", menuName = "Configs/AspectConfigs/Other/UserDataAspect")]
    [System.Serializable]
    public class UserDataAspectConfig : AspectConfigBase<IUserDataAspect, UserDataAspect>
    {
        public int StartMoneyCount;
    }
}
