/*
 * Exercises the skin shop through the Play harness: switching tabs, buying a chosen or random skin
 * with coins, the feedback when coins run short, wearing a skin, opening a special skin by its
 * link and trying a skin for one run. Coins come from the AddCrystalls console command and are
 * read back from saved data under Coins. Open skins are stored as a comma list of 0/1 flags, one
 * per skin index. Body reads the name of the first child of BodyContainer, which the tests treat
 * as the skin the ring wears.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace QuadaNex.Tests
{
    /// <summary>
    /// The skin shop.
    /// </summary>
    public class ShopTests
    {
        private static string Body() => GameObject.Find("BodyContainer").transform.GetChild(0).name;

        [Fact]
        public void TheShopsTabsSellSkins_OneChosenOrRandom_WhileTheCoinsLast_AndTheRingWearsIt()
        {
            using var play = new Play(tutorialDone: true);
            play.Run("AddCrystalls 250");
            play.Click("ShopButton", 2f);
            Assert.Equal(EGameState.Shop, play.State);
            // Each tab index picks its entry in the manager-name array. The list ends on tab 0, so
            // the purchases below happen on the common tab.
            foreach (var (tab, reward) in new[] { (1, "RareRewardButton"), (2, "LevelsRewardButton"), (3, "VideosRewardButton"), (0, "CommonRewardButton") })
            {
                play.Click($"ToggleSkins{tab}");
                play.Wait(1f);
                Assert.True(Play.Seen(reward));
                Assert.Equal(new[] { "SkinsCommon", "SkinsRare", "SkinsLevels", "SkinsVideos" }[tab], MainSkinManager.Instance.GetCurrentSkinManager().name);
                Assert.True(Play.Seen(MainSkinManager.Instance.GetCurrentSkinManager().name));
            }

            play.SwipeTo(4);
            // Common skin 4 costs 100, so 250 coins become 150, and the flag list gains index 4
            // beside index 0, which is already open.
            Assert.Equal("100", GameObject.Find("SkinPriceCommon").GetComponent<UILabel>().text);
            play.Click("SkinUnlockCommon", 1f);
            Assert.Equal(150, SavingData.GetData("Coins"));
            Assert.Equal("1,0,0,0,1,0,0,0,0,0", SavingData.GetStringData("OpenCommonSkins", ""));
            Assert.True(Play.Seen("SkinPlayCommon"));

            play.Click("ShopCloseButton", 1.5f);
            play.Click("ShopButton", 2f);
            // A random unlock also costs 100, taking 150 to 50 and leaving three common skins
            // open.
            play.Click("SkinUnlockRandomCommon", 1.5f);
            Assert.Equal(50, SavingData.GetData("Coins"));
            Assert.Equal(3, SavingData.GetStringData("OpenCommonSkins", "").Split(',').Count(flag => flag == "1"));

            // Not enough coins: the counter shakes, then the free-coins button pulses.
            play.SwipeTo(Play.ShopList().skins.Select((name, i) => i).First(i => i > 0 && SavingData.GetStringData("OpenCommonSkins", "").Split(',')[i] == "0"));
            play.Log();
            // At 50 coins the 100-coin skin stays locked, the coins are unchanged, and sounds 23
            // and 24 are logged.
            play.Click("SkinUnlockCommon", 1.2f);
            Assert.Equal(50, SavingData.GetData("Coins"));
            var log = play.Log();
            Assert.Contains("Sounds 23", log);
            Assert.Contains("Sounds 24", log);

            play.SwipeTo(4);
            play.Click("SkinPlayCommon", 1.5f);
            Assert.Equal(EGameState.Menu, play.State);
            Assert.Equal("CommonBody4(Clone)", Body());
            play.Start();
            Assert.Equal("CommonBody4(Clone)", Body());

            // A skin bought on one tab while another still has a new skin is the one worn.
            play.Run("AddCrystalls 300");
            play.Click("ShopButton", 2f);
            play.Click("ToggleSkins1", 1.5f);
            play.SwipeTo(4);
            play.Click("SkinUnlockRare", 1f);
            play.Click("SkinPlayRare", 1.5f);
            Assert.Equal("RareBody4(Clone)", Body());
        }

        [Fact]
        public void ASpecialSkinOpensByItsLink_AndASkinIsTriedForAVideo()
        {
            using var play = new Play(tutorialDone: true);
            play.Click("ShopButton", 2f);
            play.Click("ToggleSkins1", 1.5f);
            play.SwipeTo(3);
            Assert.True(Play.Seen("SkinSpecialBodyRare"));
            Assert.Equal("Like our page", GameObject.Find("SkinSpecialTextRare").GetComponent<UILabel>().text);
            play.Log();
            // Clicking the locked rare skin 3 opens the social link, saves SpecialRareSkin3 as 1
            // and puts the skin on the ring straight away.
            play.Click("SkinSpecialBodyRare", 1f);
            Assert.Contains("Open URL: fb://facewebmodal/f?href=https://example.com/publisher", play.Log());
            Assert.Equal(1, SavingData.GetData("SpecialRareSkin3"));
            Assert.Equal("RareBody3(Clone)", Body());
            Assert.True(Play.Seen("SkinPlayRare"));

            play.Click("ToggleSkins3", 1.5f);
            // The video reward returns to the menu wearing a videos skin. After one run and
            // closing the game-over screen, rare skin 3 is back.
            play.Click("VideosRewardButton", 1.5f);
            Assert.Equal(EGameState.Menu, play.State);
            Assert.StartsWith("VideosBody", Body());
            // The tried skin lasts one run.
            play.StartRun();
            play.EndRun();
            play.Click("GameOverCloseButton", 1f);
            Assert.Equal("RareBody3(Clone)", Body());
        }
    }
}
