/*
 * Plays special levels to their end and checks the reward, the saved completion marks and the
 * level skin they unlock. Check reads the alpha of a level entry's second child: 0 for an unmarked
 * level, 1 for a completed one. PlayLevel opens a level from the menu or from the open list and
 * starts its run with a drag. Progress is saved as per-type comma lists such as OpenLevels2, with
 * one digit per level, plus the OpenLevelsTotal count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace QuadaNex.Tests
{
    /// <summary>
    /// The special levels: the list, a level played to its end, its reward and its mark.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// GetChild(1) is the mark sprite. The lookup throws if the entry has fewer than two
        /// children.
        /// </summary>
        private static float Check(string level) => GameObject.Find(level).transform.GetChild(1).GetComponent<UISprite>().alpha;

        private static void PlayLevel(Play play, string level)
        {
            // The levels list may already be open, for example after a level's game over, so the
            // button is pressed only when it can be seen.
            if (Play.Seen("LevelsButton")) play.Click("LevelsButton", 0.5f);
            play.Click(level);
            play.Wait(0.5f);
            play.Click("PlayLevelButton", 0.5f);
            // A null answer means the drag reached the ring and the run started.
            Assert.Null(play.Phone.Drag(0f));
        }

        [Fact]
        public void ALevelPlayedToItsEndPaysItsReward_AndOnlyItIsMarked()
        {
            using var play = new Play(tutorialDone: true);
            play.Click("LevelsButton", 0.5f);
            // The close button's parent holds four type groups, and together they list 20 levels.
            Assert.Equal(20, Enumerable.Range(1, 4).Sum(type => GameObject.Find("LevelsCloseButton").transform.parent.GetChild(type - 1).childCount));
            Assert.Equal(0f, Check("Level_2_02"));
            play.Click("Level_2_02", 0.5f);
            // The entry suffix 02 is the third level, shown as Level 3.
            Assert.Equal("Level 3", GameObject.Find("LevelCaption").GetComponent<UILabel>().text);
            Assert.Equal("Break no ring", GameObject.Find("LevelDescriptionText").GetComponent<UILabel>().text);
            play.Click("PlayLevelButton", 0.5f);
            Assert.Null(play.Phone.Drag(0f));

            // The special pause screen.
            play.Steer(1f);
            // Pausing and resuming brings up the special pause screen. Its continue button and a
            // new drag resume the run.
            play.Run("pause");
            play.Run("resume");
            play.Wait(0.5f);
            play.Click("PauseSpecialContinueButton", 0.5f);
            Assert.Null(play.Phone.Drag(0f));

            // Steer stops as soon as the state leaves Game, so sixty seconds is only an upper
            // bound for reaching the level's end.
            play.Steer(60f);
            Assert.Equal(EGameState.GameOver, play.State);
            int coins = SavingData.GetData("Coins");
            play.Wait(1f);
            Assert.True(Play.Seen("Cup"));
            play.Wait(8f);
            // The level pays 70 coins once the cup and the coin burst have finished.
            Assert.Equal(coins + 70, SavingData.GetData("Coins"));
            Assert.Equal(1, SavingData.GetData("OpenLevelsTotal"));
            // Index 02 sets the third digit of the type-2 list.
            Assert.Equal("0,0,1,0,0", SavingData.GetStringData("OpenLevels2", ""));
            Assert.True(Play.Seen("LevelsCloseButton"));
            Assert.Equal(1f, Check("Level_2_02"));

            // Played again, the completed level pays nothing.
            PlayLevel(play, "Level_2_02");
            play.Steer(60f);
            coins = SavingData.GetData("Coins");
            play.Wait(9f);
            Assert.Equal(coins, SavingData.GetData("Coins"));
            Assert.Equal(1, SavingData.GetData("OpenLevelsTotal"));

            // After a restart the marks must still come from the save: level 00 unmarked, level 02
            // marked.
            play.Start();
            play.Click("LevelsButton", 0.5f);
            Assert.Equal(0f, Check("Level_2_00"));
            Assert.Equal(1f, Check("Level_2_02"));
            play.Click("LevelsCloseButton", 0.5f);
            play.Click("ShopButton", 1.5f);
            play.Click("ToggleSkins2", 2f);
            Assert.True(Play.Seen("SkinUnlockLevels"), "one completed level opens the first level skin");
            play.Run("swipe 2");
            play.Wait(0.5f);
            // One completed level out of the three the skin needs.
            Assert.Equal("1/3 levels completed", GameObject.Find("LevelsCounterLabel").GetComponent<UILabel>().text);
            Assert.True(Play.Seen("LevelsCounterLabel"));
        }

        [Fact]
        public void OnACrystalLevelTakingACrystalEndsTheRun()
        {
            using var play = new Play(tutorialDone: true);
            // A save from when the mode had fewer levels.
            SavingData.SetData("OpenLevels1", "0,1");
            play.Start();
            PlayLevel(play, "Level_1_00");
            // NextCrystal aims at the nearest crystal within 3 units ahead, clamped to half a unit
            // from the tube's middle.
            play.Steer(30f, Play.NextCrystal);
            Assert.Equal(EGameState.GameOver, play.State);
            // The crystal ends the run without paying any coins.
            Assert.Equal(0, SavingData.GetData("Coins"));
            play.Wait(3f);
            Assert.True(Play.Seen("LevelsCloseButton"));
            Assert.Equal(0f, Check("Level_1_00"));
            Assert.Equal(1f, Check("Level_1_01"));
            Assert.Equal(0f, Check("Level_1_04"));
            // The crystal's effect, freed by the game over, stays in its pool.
            Assert.Equal(1, GameObject.Find("Pool CrystalCollectParticles").transform.childCount);
        }
    }
}
