/*
 * Drives the settings panel through the Play harness and checks what each control leaves in saved
 * data, the scene and the log. Each test opens the panel first. A bare Log() call before the
 * actions under test discards earlier output, so the later read covers only those actions. The
 * purchase test grants the no-ads product on the shared Store and revokes it in a finally block,
 * so the grant does not outlive the test.
 */
using System.Linq;
using Services;
using UnityEngine;
using Xunit;

namespace QuadaNex.Tests
{
    /// <summary>
    /// The settings: haptics, the no-ads purchase, the leaderboard, other games and
    /// social links; and the rate prompt's stars that stand there.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void HapticsAreSaved_AndClicksVibrateOnlyWhileOn()
        {
            using var play = new Play(tutorialDone: true);
            play.Click("SettingsButton", 0.6f);
            play.Log();
            // Haptics start on, so one tap turns them off and saves 0. The leaderboard click that
            // follows is a tap that would log Vibrate if they were still on.
            play.Click("HapticToggle");
            Assert.Equal(0, SavingData.GetData("HapticEnable"));
            play.Click("SettingsLeaderboardButton");
            Assert.DoesNotContain("Vibrate", play.Log());

            // After a restart the toggle shows the saved off state, and a second tap saves 1, so
            // the same leaderboard click now vibrates.
            play.Start();
            Assert.False(GameObject.Find("HapticToggle").GetComponent<UIToggle>().value);
            play.Click("SettingsButton", 0.6f);
            play.Click("HapticToggle");
            Assert.Equal(1, SavingData.GetData("HapticEnable"));
            play.Log();
            play.Click("SettingsLeaderboardButton");
            var log = play.Log();
            Assert.Contains("Vibrate", log);
            Assert.Contains("Leaderboard best_score: shown", log);
        }

        [Fact]
        public void LinksOpenOtherGamesTheSocialPageAndTheStorePage()
        {
            using var play = new Play(tutorialDone: true);
            play.Click("SettingsButton", 0.6f);
            play.Log();
            play.Click("MoreGamesBtn1");
            play.Click("FacebookButton");
            play.Click("RateButton");
            var log = play.Log();
            Assert.Contains("Open URL: https://example.com/apps/othergame1", log);
            Assert.Contains("Open URL: fb://facewebmodal/f?href=https://example.com/publisher", log);
            Assert.Contains("Open URL: https://example.com/store/quadanex", log);
        }

        [Fact]
        public void StarTapsColourTheStars()
        {
            using var play = new Play(tutorialDone: true);
            play.Click("SettingsButton", 0.6f);
            // Tapping the third star colours stars one to three in (1, 0.8, 0.1) and switches
            // their toggles on, leaving four and five unset.
            play.Click("3Star");
            var colours = new[] { "1Star", "2Star", "3Star", "4Star", "5Star" }.Select(s => GameObject.Find(s).GetComponent<UISprite>().color).ToArray();
            Assert.Equal(new[] { true, true, true, false, false }, colours.Select(c => c == new Color(1f, 0.8f, 0.1f)));
            Assert.Equal(new[] { true, true, true, false, false }, new[] { "1Star", "2Star", "3Star", "4Star", "5Star" }.Select(s => GameObject.Find(s).GetComponent<UIToggle>().value));
        }

        [Fact]
        public void TheStoreAnswersUnpaid_UntilAPurchaseIsMade_ThenNoBannersOrInterstitials()
        {
            using var play = new Play(tutorialDone: true);
            play.Click("SettingsButton", 0.6f);
            play.Log();
            // Before any grant, both the purchase and the restore leave the button shown and the
            // flag false.
            play.Click("RemoveAdsButton");
            play.Click("RestoreButton");
            Assert.True(Play.Seen("RemoveAdsButton"));
            Assert.False(IAPController.NoAdsPurchased);

            // Only a test's own call makes the store answer paid.
            Store.Grant("no_ads");
            try
            {
                AfterThePurchase(play);
            }
            finally
            {
                Store.Revoke("no_ads");
            }
        }

        private static void AfterThePurchase(Play play)
        {
            // With the grant in place, the same button completes the purchase, hides itself and
            // hides the banner at once.
            play.Click("RemoveAdsButton");
            Assert.True(IAPController.NoAdsPurchased);
            Assert.False(Play.Seen("RemoveAdsButton"));
            Assert.Contains("Ads: banner hidden", play.Log());

            // A restart with the purchase made shows neither the preloader nor the no-ads button,
            // and a whole run afterwards logs no banner and no interstitial.
            play.Start(false);
            play.Wait(0.5f);
            Assert.False(Play.Seen("Preloader"));
            Assert.False(Play.Seen("NoAdsButton"));
            play.Wait(5f);
            play.StartRun();
            play.EndRun();
            var after = play.Log();
            Assert.DoesNotContain("Ads: banner shown", after);
            Assert.DoesNotContain("interstitial", after);
        }
    }
}
