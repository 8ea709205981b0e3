/*
 * Checks the launch sequence, that saved values survive a restart, and that the debug console
 * commands work, all through a Play session and the SavingData store. Calling Play.Start again
 * builds a new phone over the same data folder, so it acts as a relaunch with whatever has been
 * saved so far. Log returns only what was written since its previous call, so it is read right
 * after the actions it checks.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using QuadaNex.Example;
using UnityEngine;
using Xunit;

namespace QuadaNex.Tests
{
    /// <summary>
    /// The launch and the debug console; the saves they rest on.
    /// </summary>
    public class LaunchTests
    {
        [Fact]
        public void FirstLaunchWritesTheSaveAndReachesTheMenu()
        {
            // No wait here, so the preloader can still be seen before the six seconds pass.
            using var play = new Play(false);
            Assert.True(Play.Seen("Preloader"));
            play.Wait(6f);

            Assert.Equal(EGameState.Menu, play.State);
            Assert.False(Play.Seen("Preloader"));
            Assert.True(Play.Seen("PlayButton"));
            Assert.Equal(1, SavingData.GetData("Tutorial"));
            // A fresh save opens only the first of ten common skins.
            Assert.Equal("1,0,0,0,0,0,0,0,0,0", SavingData.GetStringData("OpenCommonSkins", ""));
            var log = play.Log();
            Assert.Contains("Tenjin: opt out", log);
            Assert.Contains("Tenjin: connect", log);
            Assert.Contains("Ads: banner shown", log);
        }

        [Fact]
        public void ARestartShowsTheSavedValues()
        {
            using var play = new Play();
            play.Run("AddCrystalls 25");
            // BestScore is written to the store directly rather than through the game, so the
            // restart has to read it back.
            SavingData.SetData("BestScore", 40);

            // A new phone over the same folder acts as the relaunch.
            play.Start();
            Assert.Equal("25", GameObject.Find("CoinsLabel").GetComponent<UILabel>().text);
            Assert.Equal("40", GameObject.Find("MenuBestScore").GetComponent<UILabel>().text);
            Assert.Equal(1, SavingData.GetData("GameVersion"));
        }

        [Fact]
        public void ASaveEditedOutsideTheGameReadsAsMissing()
        {
            using var play = new Play();
            play.Run("AddCrystalls 25");
            SavingData.SetData("BestScore", 40);
            // The save is a JSON object of string keys and string values, kept in the test's own
            // data folder.
            var file = Path.Combine(play.Data, "PlayerPrefs.json");
            var saved = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
            // Copying BestScore's stored string into Coins gives that key a value the game did not
            // write for it. After the restart the label shows 0 rather than 40.
            saved["Coins"] = saved["BestScore"];
            File.WriteAllText(file, JsonSerializer.Serialize(saved));

            play.Start();
            Assert.Equal("0", GameObject.Find("CoinsLabel").GetComponent<UILabel>().text);
        }

        [Fact]
        public void ConsoleCommandsRun()
        {
            using var play = new Play();
            play.Run("AddCrystalls 7");
            Assert.Equal("7", GameObject.Find("CoinsLabel").GetComponent<UILabel>().text);

            play.Run("GetScreenResolution");
            play.Run("MediationTest");
            play.Run("KetchappSquareShow 0.5 0.2");
            play.Run("KetchappSquareHide");
            var log = play.Log();
            Assert.Contains("Screen resolution 1920 * 1080", log);
            Assert.Contains("Ads: mediation test suite", log);
            Assert.Contains("Promo: square shown", log);
            Assert.Contains("Promo: square removed", log);

            play.Run("SetStartingSpeed 30");
            play.Run("SetMaxgSpeed 45");
            play.Run("SetIncreaseSpeed 1.5");
            var level = LevelsManager.Instance.GetLevelData(ELevelType.Simple);
            // The three values are compared as one tuple: starting speed, maximum speed, then
            // speed increase.
            Assert.Equal((30f, 45f, 1.5f), (level._startingSpeed, level._maxSpeed, level._increaseSpeed));

            play.Run("ShowDebugData");
            play.Wait(0.5f);
            Assert.StartsWith("Speed: ", GameObject.Find("DebugData").GetComponent<UILabel>().text);
            play.Run("HideDebugData");
            Assert.Equal("", GameObject.Find("DebugData").GetComponent<UILabel>().text);

            // An amount outside the int range changes nothing, and the label stays at 7.
            play.Run("AddCrystalls 99999999999");
            Assert.Equal("7", GameObject.Find("CoinsLabel").GetComponent<UILabel>().text);

            play.Run("ResetAllData");
            // Right after ResetAllData, look still answers with the game state. The six-second
            // wait then brings back the menu with zero coins.
            Assert.StartsWith("GameState", play.Run("look"));
            play.Wait(6f);
            Assert.Equal("0", GameObject.Find("CoinsLabel").GetComponent<UILabel>().text);
            Assert.Equal(EGameState.Menu, play.State);
        }
    }
}
