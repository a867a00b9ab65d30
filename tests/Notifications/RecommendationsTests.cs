/*
 * Drives the lobby through a hero upgrade recommendation. No recommendation text shows at first.
 * After chips are bought for the Armorer, the start-upgrade message shows, and its button opens
 * the upgrade block with that hero selected. Starting to learn a characteristic then switches the
 * text to the speed-up message.
 */
using Player;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Notifications
{
    public class RecommendationsTests
    {
        private const string Panel = "Canvas/MatchGamePanel/RecommendationsController/";

        /// <summary>
        /// Returns null when the text object is not in the scene, so both a hidden panel and an
        /// empty label pass the IsNullOrEmpty check below.
        /// </summary>
        private static string Shown()
        {
            return GameObject.Find(Panel + "recommendationUiPanel/recommendationText")?.GetComponent<Text>().text;
        }

        [Fact]
        public void AHerosUpgradeIsRecommendedAndItsButtonOpensTheHerosUpgradeWindow()
        {
            Lobby.Lobby.Open();
            var helper = new UpgradesRequestHelper();
            // The helper is handed an error object and a Text label created here; no panel the
            // test reads uses them.
            helper.Initialize(new GameObject("error"), new GameObject("text", typeof(Text)).GetComponent<Text>());
            // Spends 200 frames in the lobby before the first check, so an empty text is not just
            // a lobby that has not yet drawn.
            EngineLoop.RunFrames(200);
            Assert.True(string.IsNullOrEmpty(Shown()));

            // Chips bought for the hero make an upgrade possible; the recommendations rotate onto it.
            bool done = false;
            helper.BuyChips("Chip-Character-Armorer", 3, false, () => done = true);
            Assert.True(Lobby.Lobby.RunUntil(() => Shown() == "upgrade_character_start_upgrade_notification_message", 400));
            // By the time the message shows, the purchase callback has run.
            Assert.True(done);

            InputScript.Click(Panel + "OnRecommendationButtonClick");
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find("Canvas/CharacterUpgradeBlock") != null, 60));
            // Opening the window selects the hero whose chips were bought.
            Assert.Equal("Character-Armorer", EquipmentManager.SelectedCharacterId);

            // A running upgrade is recommended to speed up, with the ad button's layout.
            done = false;
            helper.BeginLearnCharacteristics("Speed", "Character-Armorer", () => done = true);
            Assert.True(Lobby.Lobby.RunUntil(() => Shown() == "upgrade_character_speedup_notification_message", 400));
        }
    }
}
