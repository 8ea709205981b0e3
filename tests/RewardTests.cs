/*
 * Checks that video rewards, gifts, the spinner wheel and sharing pay their coins and change what
 * the game-over slots offer. Slot names the first child of a game-over slot, or gives an empty
 * string. Text reads a label, and Round closes any open game-over screen before playing a run
 * straight to its end. AdNetwork.Video sets how the next video answers, and Play's Dispose sets it
 * back to Watched.
 */
using System.IO;
using System.Linq;
using Services;
using UnityEngine;
using Xunit;

namespace QuadaNex.Tests
{
    /// <summary>
    /// The rewards and the coin burst that pays them, and sharing.
    /// </summary>
    public class RewardTests
    {
        /// <summary>
        /// An empty slot gives an empty string instead of throwing on GetChild.
        /// </summary>
        private static string Slot(int i) => GameObject.Find($"Slot{i}").transform.childCount > 0 ? GameObject.Find($"Slot{i}").transform.GetChild(0).name : "";

        private static string Text(string name) => GameObject.Find(name).GetComponent<UILabel>().text;

        private static void Round(Play play)
        {
            // The first round starts from the menu; later rounds start from the previous game-over
            // screen.
            if (Play.Seen("GameOverCloseButton"))
            {
                play.Click("GameOverCloseButton", 1f);
            }
            play.StartRun();
            play.EndRun();
        }

        [Fact]
        public void CoinsForAVideoAndTheGifts_ArePaidByTheCoinBurst_AndAnAffordableSkinTakesSlot0()
        {
            using var play = new Play(tutorialDone: true);
            play.Run("AddCrystalls 60");
            Round(play);
            // With 60 coins no skin is in reach, so slot 0 stays empty.
            Assert.Equal("", Slot(0));
            Assert.Equal("+50", Text("VideoRewardPrice"));
            // A skipped video shows the no-result notice and pays nothing.
            AdNetwork.Video = VideoAnswer.Skipped;
            play.Click("VideoRewardBig", 0.5f);
            Assert.True(Play.Seen("VideoNoResult"));
            play.Wait(3f);
            AdNetwork.Video = VideoAnswer.Watched;
            // The watched video shows +50. After the burst, 60 + 50 = 110 coins, the next video's
            // price falls to +40, and a skin is in reach, so NewSkinBig fills slot 0.
            play.Click("VideoRewardBig", 2.5f);
            Assert.Equal("+50", Text("CoinsCounter"));
            Assert.True(Play.Seen("CoinsCounter"));
            play.Wait(4f);
            Assert.Equal(110, SavingData.GetData("Coins"));
            Assert.Equal("+40", Text("VideoRewardPrice"));
            Assert.Equal("NewSkinBig", Slot(0));

            Round(play);
            Assert.Equal("PresentBig", Slot(1));
            // Opening the gift moves to the Gift state. It pays 50 (110 to 160), then the slot
            // offers the gift video.
            play.Click("PresentBig", 1.5f);
            Assert.Equal(EGameState.Gift, play.State);
            play.Wait(5f);
            Assert.Equal(160, SavingData.GetData("Coins"));
            Assert.Equal("PresentVideoBig", Slot(1));
            // The gift video adds 40 (160 to 200).
            play.Click("GiftVideoButton", 6f);
            Assert.Equal(200, SavingData.GetData("Coins"));
            // GiftReward is saved as 30 after the gift video.
            Assert.Equal(30, SavingData.GetData("GiftReward"));
            play.Click("GiftCloseButton", 0.5f);
            Assert.Equal(EGameState.GameOver, play.State);

            // The gift video's notices show over the game-over screen.
            AdNetwork.Video = VideoAnswer.None;
            // With no video available the button shows a not-ready notice. A skipped video shows
            // no-result. Neither one pays, so coins stay at 200.
            play.Click("PresentVideoBig", 0.5f);
            Assert.True(Play.Seen("GiftNotReady"));
            AdNetwork.Video = VideoAnswer.Skipped;
            play.Click("PresentVideoBig", 0.5f);
            Assert.True(Play.Seen("GiftNoResult"));
            Assert.Equal(200, SavingData.GetData("Coins"));
        }

        [Fact]
        public void TheSpinnerWheelPaysTheSectorItStopsOn()
        {
            using var play = new Play(tutorialDone: true);
            // The first spin is free, with coins that any prize makes enough for a common skin.
            SavingData.SetData("SpinnerIsUse", 0);
            // The restart makes the game read the reset spinner flag.
            play.Start();
            play.Run("AddCrystalls 90");
            var pointer = GameObject.Find("SpinnerPointer").transform;
            play.Click("ShopButton", 2f);
            play.Click("ToggleSkins1", 1f);
            play.Click("RareRewardButton", 1f);
            Assert.Equal(EGameState.SpinnerMenu, play.State);
            // The twelve sector labels, sorted, must be exactly this price table.
            var prices = Enumerable.Range(0, 12).Select(i => int.Parse(Text($"SectorPrice{i}"))).OrderBy(p => p);
            Assert.Equal(new[] { 10, 15, 20, 25, 30, 35, 40, 50, 60, 75, 100, 150 }, prices);

            // Sixteen seconds cover the spin and its payout.
            play.Click("SpinnerGetReward", 16f);
            int prize = int.Parse(Text("SpinnerPrize"));
            float z = pointer.rotation.eulerAngles.z;
            // (int)z is cut to a whole degree before the integer division, and sectors run
            // opposite to the angle. For example, z = 95° gives 95 / 30 = 3, which points at
            // sector 11 − 3 = 8.
            Assert.Equal(Text($"SectorPrice{11 - (int)z / 30}"), prize.ToString());
            // The prize is added to the 90 coins.
            Assert.Equal(prize + 90, SavingData.GetData("Coins"));
            Assert.True(Play.Seen("SpinnerPrize"));
            Assert.True(Play.Seen("SpinnerReEarn"));
            Assert.Equal(EGameState.SpinnerMenu, play.State);
            play.Click("SpinnerCloseButton");
            // Closing the spinner returns to the shop with the rare skin list still current.
            Assert.Equal(EGameState.Shop, play.State);
            Assert.Equal("SkinsRare", MainSkinManager.Instance.GetCurrentSkinManager().name);
        }

        [Fact]
        public void AScreenPictureIsShared_AndSharingForARewardPays()
        {
            using var play = new Play(tutorialDone: true);
            play.Click("ShareButton", 1.5f);
            Assert.True(Play.Seen("ShareCloseButton"));
            // The share sheet gets the picture saved as share.png in the data folder.
            Assert.Contains("Share sheet: " + Path.Combine(play.Data, "share.png"), play.Log());
            play.Click("ShareCloseButton", 0.5f);
            Assert.False(Play.Seen("ShareCloseButton"));

            // The first run's second game over offers a share for a reward.
            play.StartRun();
            play.Steer(2f);
            play.EndRun();
            // The picture was taken with the record's share overlay.
            Assert.True(Play.Seen("ShareHiScore"));
            Assert.False(Play.Seen("SharePlainScore"));
            Round(play);
            Assert.Equal("ShareEarnBig", Slot(0));
            Assert.Equal("+40", Text("ShareEarnPrice"));
            play.Click("ShareEarnBig", 0.5f);
            // Closing the share screen without sharing pays nothing, so coins stay at 0.
            play.Click("ShareCloseButton", 2f);
            Assert.Equal(0, SavingData.GetData("Coins"));
            play.Click("ShareEarnBig", 0.5f);
            // Sharing through the reward button opens the share sheet and closes the share screen.
            // The claim then empties slot 0.
            play.Click("ShareRewardButton", 3.5f);
            Assert.Contains("Share sheet", play.Log());
            Assert.False(Play.Seen("ShareCloseButton"));
            play.Click("ShareRewardClaim", 1f);
            Assert.Equal("", Slot(0));
            // The gift taken while the share's coins fly pays in a burst of its own.
            play.Wait(0.6f);
            // The 40 share coins and the 50 gift coins total 90. The next share price falls to
            // +35.
            play.Click("PresentBig", 6f);
            Assert.Equal(90, SavingData.GetData("Coins"));
            Assert.Equal("+35", Text("ShareEarnPrice"));
        }
    }
}
