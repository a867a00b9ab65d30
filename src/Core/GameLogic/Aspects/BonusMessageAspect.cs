/*
 * Network aspect on projectile objects that, through a client RPC on channel 1, shows a localized
 * bonus text at the owner's position in the battle UI.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UI.UGUI;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Projectile)]
    public class BonusMessageAspect : BaseNetworkAspect, IBonusMessageAspect
    {
        private BonusMessageAspectConfig Config => GetConfig<BonusMessageAspectConfig>();

        public override void AllAspectsStarted()
        {
        }

        [ClientRpc(channel = 1)]
        private void RpcBonusMessage()
        {
            // Null-conditional access skips the message when the battle UI manager or its text
            // manager is absent.
            SingletonMonobehaviour<UIBattleManager>.Instance?.TextManager?.ShowBonusInfo(Localization.Get(Config.LocalizationNameBonus, true), Owner.Position);
        }

        public override void Release()
        {
        }
    }
}
