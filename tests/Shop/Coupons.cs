using Player;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Shop
{
    /// <summary>The lobby's coupon panel as a player uses it.</summary>
    public static class Coupons
    {
        public const string Panel = "Canvas/RedeemPanel";

        /// <summary>Opens the coupon panel from the lobby, types the code and sends it; runs until its answer shows.</summary>
        public static void Redeem(string code)
        {
            if (!Shown(Panel))
            {
                if (Shown(Shop.Panel))
                {
                    InputScript.Click(Shop.Panel + "/OnBack");
                }

                InputScript.Click("Canvas/MatchGamePanel/OnRedeemPanel");
            }

            InputScript.Type(Panel + "/couponeInput", code);
            InputScript.Click(Panel + "/SendCoupon");
            Lobby.Lobby.RunUntil(() => Shown(Panel + "/cardsBlock") || Shown(Panel + "/errorsBlock"));
        }
    }
}
