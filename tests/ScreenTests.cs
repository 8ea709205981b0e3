/*
 * Drives the screens around a run: the pause that comes when the app goes to the background, the
 * continue offer, the game-over screen's rotating offers and ads, and the back key. RunToContinue
 * plays until the score reaches 10, enough for a continue, then steers off the tube and waits a
 * second for the offer. AdNetwork.Video, set before a run, decides whether a video is watched,
 * skipped or missing, and Dispose resets it to Watched. Phone.Drag and Phone.Click return null
 * when the touch reaches its target, otherwise a message naming what took it.
 */
using System.Collections.Generic;
using System.Linq;
using Services;
using UnityEngine;
using Xunit;

namespace QuadaNex.Tests
{
    /// <summary>
    /// The screens around a run: pause, continue for a video, the game-over screen and the back
    /// key.
    /// </summary>
    public class ScreenTests
    {
        [Fact]
        public void TheAppInTheBackgroundPausesTheRun_UntilThePlayerGoesOn()
        {
            using var play = new Play(tutorialDone: true);
            play.StartRun();
            play.Steer(1.5f);
            // pause and resume stand for the app leaving and returning. Resume alone keeps the
            // pause screen up with the music stopped.
            play.Run("pause");
            Assert.Equal(EGameState.Pause, play.State);
            play.Run("resume");
            play.Wait(0.5f);
            Assert.Equal(EGameState.Pause, play.State);
            Assert.True(Play.Seen("PauseContinueButton"));
            Assert.False(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
            float z = PlayerController.Instance.transform.position.z;
            // While paused, a drag is caught by the pause screen, so the ring cannot restart the
            // run.
            Assert.Equal("The touch lands on Pause", play.Phone.Drag(0f));

            play.Click("PauseContinueButton", 0.5f);
            Assert.Null(play.Phone.Drag(0f));
            Assert.Equal(EGameState.Game, play.State);
            Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
            play.Steer(0.5f);
            // After continuing, the ring moves forward, but its speed must start below 20 and
            // build up again.
            Assert.True(PlayerController.Instance.transform.position.z > z);
            Assert.True(PlayerController.Instance.Speed < 20f, "the run picks up speed again");
        }

        /// <summary>
        /// A run that scores enough for a continue, ended by leaving the tube.
        /// </summary>
        private static void RunToContinue(Play play)
        {
            play.StartRun();
            // until stops steering once the score reaches 10, and thirty seconds is only the cap.
            play.Steer(30f, until: () => GUIController.Instance.Scores >= 10);
            play.Steer(3f, () => Play.TubeCenter() + 1f);
            play.Wait(1f);
        }

        [Fact]
        public void AWatchedVideoContinuesTheRun()
        {
            using var play = new Play(tutorialDone: true);
            RunToContinue(play);
            Assert.True(Play.Seen("ContinueVideoButton"));
            // The continue counter starts at 3.
            Assert.Equal("3", GameObject.Find("ContinueCounter").GetComponent<UILabel>().text);
            int score = GUIController.Instance.Scores;

            play.Click("ContinueVideoButton", 1.5f);
            // The video leads to GameContinue with the help slider shown. Only a drag goes back to
            // Game.
            Assert.Equal(EGameState.GameContinue, play.State);
            Assert.True(Play.Seen("HelpSlider"));
            Assert.Null(play.Phone.Drag(0f));
            Assert.Equal(EGameState.Game, play.State);
            Assert.False(Play.Seen("HelpSlider"));
            play.Steer(3f);
            Assert.Equal(EGameState.Game, play.State);
            Assert.True(GUIController.Instance.Scores > score);
        }

        [Fact]
        public void ADeclinedUnwatchedMissingOrLateVideoEndsTheRun()
        {
            using var play = new Play(tutorialDone: true);
            RunToContinue(play);
            // A declined continue goes straight to the game-over screen.
            play.Click("ContinueCloseButton", 1f);
            Assert.True(Play.Seen("GameOverCloseButton"));
            play.Click("GameOverCloseButton", 1f);

            AdNetwork.Video = VideoAnswer.Skipped;
            RunToContinue(play);
            play.Click("ContinueVideoButton", 0.5f);
            Assert.True(Play.Seen("ContinueNoResult"));
            // A skipped video shows the no-result notice, then the game-over screen within 3.5
            // seconds.
            play.Wait(3.5f);
            Assert.True(Play.Seen("GameOverCloseButton"));
            play.Click("GameOverCloseButton", 1f);

            AdNetwork.Video = VideoAnswer.None;
            RunToContinue(play);
            // With no video available, the continue is not offered at all.
            Assert.False(Play.Seen("ContinueVideoButton"));
            Assert.True(Play.Seen("GameOverCloseButton"));
            play.Click("GameOverCloseButton", 1f);

            AdNetwork.Video = VideoAnswer.Watched;
            RunToContinue(play);
            Assert.True(Play.Seen("ContinueVideoButton"));
            // Left untouched for 6.5 seconds, the offer runs out and the run ends.
            play.Wait(6.5f);
            Assert.False(Play.Seen("ContinueVideoButton"));
            Assert.True(Play.Seen("GameOverCloseButton"));
            Assert.Equal(EGameState.GameOver, play.State);
        }

        /// <summary>
        /// What stands in each of the game-over screen's three slots.
        /// </summary>
        private static string[] Slots() => Enumerable.Range(0, 3)
            .Select(i => GameObject.Find($"Slot{i}").transform).Select(s => s.childCount > 0 ? s.GetChild(0).name : "").ToArray();

        [Fact]
        public void TheGameOverScreenRotatesItsOffers_InterstitialsPromoAndRatePrompt()
        {
            using var play = new Play(tutorialDone: true);
            var rounds = new List<(string[] slots, bool interstitial, bool promo, bool rate)>();
            // Fourteen rounds are enough to show each rotation: interstitials, promo and the rate
            // prompt.
            for (int round = 1; round <= 14; round++)
            {
                play.StartRun();
                // Only the first round steers for two seconds, which earns the video reward slot.
                // Later rounds end at once.
                if (round == 1) play.Steer(2f);
                // Emptying the log leaves each round's log with only its own game over.
                play.Log();
                play.EndRun();
                if (round == 1)
                {
                    // While the video's coins are paid, the game-over buttons take no tap.
                    play.Click("VideoRewardBig", 1f);
                    // While the video's coins are paid, VideoGameOver takes the tap meant for the
                    // close button.
                    Assert.Equal("The tap lands on VideoGameOver", play.Phone.Click("GameOverCloseButton"));
                    play.Wait(5f);
                }
                var log = play.Log();
                // Each round records its slot contents and whether an interstitial, the promo
                // square or the store link appeared.
                rounds.Add((Slots(), log.Contains("Ads: interstitial shown"), log.Contains("Promo: square shown"), log.Contains("Open URL: https://example.com/store/")));
                play.Click("GameOverCloseButton", 1f);
            }

            Assert.Equal(new[] { "", "", "VideoRewardBig" }, rounds[0].slots);
            Assert.Equal(new[] { "ShareEarnBig", "PresentBig", "" }, rounds[1].slots);
            // Interstitials come every fourth game over from the first, promos every third from
            // the third, and the rate prompt only at the fourteenth.
            Assert.Equal(new[] { 1, 5, 9, 13 }, Enumerable.Range(1, 14).Where(r => rounds[r - 1].interstitial));
            Assert.Equal(new[] { 3, 6, 9, 12 }, Enumerable.Range(1, 14).Where(r => rounds[r - 1].promo));
            Assert.Equal(new[] { 14 }, Enumerable.Range(1, 14).Where(r => rounds[r - 1].rate));

            // With a skin in reach, the new-skin button takes slot 0.
            play.Run("AddCrystalls 100");
            // With 100 more coins a skin is in reach for this run's game over.
            play.StartRun();
            play.EndRun();
            Assert.Equal("NewSkinBig", Slots()[0]);
        }

        [Fact]
        public void TheBackKeyClosesTheShopTheSpinnerAndTheGameOverScreen()
        {
            using var play = new Play(tutorialDone: true);
            play.Click("ShopButton", 1.5f);
            Assert.Equal(EGameState.Shop, play.State);
            // In the shop, the back key returns to the menu.
            play.Phone.Back();
            Assert.Equal(EGameState.Menu, play.State);
            play.Wait(1.5f);

            // While the spinner's video or spin runs, the back key does nothing; then it closes
            // the spinner, which can be spun again.
            play.StartRun();
            play.EndRun();
            play.Click("GameOverSpinnerButton", 0.5f);
            // Pressed while the spinner's video plays, the back key is ignored, so the spin button
            // can still be clicked.
            play.Phone.Back();
            play.Click("SpinnerGetReward", 3f);
            // Mid-spin the back key is ignored too, and the state stays SpinnerGameOver.
            play.Phone.Back();
            Assert.Equal(EGameState.SpinnerGameOver, play.State);
            // Once the spin has finished, the back key closes the spinner and returns to GameOver.
            play.Wait(13f);
            play.Phone.Back();
            Assert.Equal(EGameState.GameOver, play.State);
            play.Wait(0.5f);
            Assert.False(Play.Seen("SpinnerCloseButton"));
            int coins = SavingData.GetData("Coins");
            // The spinner reopens and a second spin pays more coins.
            play.Click("GameOverSpinnerButton", 0.5f);
            play.Click("SpinnerGetReward", 16f);
            Assert.True(SavingData.GetData("Coins") > coins);

            // The first back closes the spinner and the second leaves the game-over screen for the
            // menu.
            play.Phone.Back();
            play.Phone.Back();
            play.Wait(1f);
            Assert.Equal(EGameState.Menu, play.State);
            Assert.True(Play.Seen("PlayButton"));
        }
    }
}
