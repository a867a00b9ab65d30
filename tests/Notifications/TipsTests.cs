/*
 * Checks that the lobby's tip label changes on the TipsShower's delay. Each round clears the label
 * and counts the frames until a tip fills it again. The tips seen over eight rounds are then
 * checked against the player's level.
 */
using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Notifications
{
    public class TipsTests
    {
        [Fact]
        public void TheLobbyTipRotatesAmongTheTipsOfThePlayersLevel()
        {
            Lobby.Lobby.Open();
            var shower = GameObject.Find("Canvas/TipsShower").GetComponent<TipsShower>();
            Text label = shower.tipsLabel;

            var shown = new HashSet<string> { label.text };
            label.text = "";
            // Frame limits take 30 frames per second of delay: with a changeDelay of 2 the first
            // tip may take up to 65 frames.
            Assert.True(Lobby.Lobby.RunUntil(() => label.text != "", (int)(shower.changeDelay * 30) + 5));
            for (int i = 0; i < 8; i++)
            {
                label.text = "";
                // Each tip stays for the shower's delay, in unscaled time.
                Assert.False(Lobby.Lobby.RunUntil(() => label.text != "", (int)(shower.changeDelay * 30) - 5));
                // Together with the wait above, this brackets the change: with a delay of 2, no
                // tip in 55 frames, then one within the next 10.
                Assert.True(Lobby.Lobby.RunUntil(() => label.text != "", 10));
                shown.Add(label.text);
            }

            Assert.True(shown.Count > 1);
            Assert.DoesNotContain("tip_seasons", shown);
            // Subset checks that every tip seen is one of these three; it does not require all
            // three to appear.
            Assert.Subset(new HashSet<string> { "tip_heroes", "tip_chests", "tip_workshop" }, shown);
        }
    }
}
