/*
 * Checks how the game fits different screen sizes and that its animated screen effects run. Each
 * test drives its own Play session and reads component values directly. Watch samples a value once
 * per simulated 60 fps frame, so the assertions count distinct values or indices over a window
 * rather than trusting one frame. Disposing each Play through its using declaration restores the
 * console and checks for logged engine errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace QuadaNex.Tests
{
    /// <summary>
    /// The screen fit and the screen effects.
    /// </summary>
    public class EffectTests
    {
        /// <summary>
        /// Each row gives a screen size, the field of view that look must report for it, and
        /// whether the score label ends up at (0, 760, 0). Only the 1125×2436 row leaves the label
        /// elsewhere.
        /// </summary>
        [Theory]
        [InlineData(1125, 2436, 87f, false)]
        [InlineData(768, 1024, 61f, true)]
        [InlineData(640, 960, 67f, true)]
        [InlineData(1080, 1920, 76f, true)]
        public void TheCameraAndTheInterfaceFitTheScreen(int width, int height, float fieldOfView, bool corrected)
        {
            // With toMenu false there is no six-second wait, so both looks run right after the
            // phone is built.
            using var play = new Play(false, width: width, height: height);
            // The trailing " |" ends the match at the value, so a field of view of 87 cannot match
            // 87.5.
            Assert.Contains($"field of view {fieldOfView} |", play.Run("look"));
            Assert.Equal(corrected, play.Run("look ScoreLabel").Contains("at (0, 760, 0)"));
        }

        [Fact]
        public void TheCameraFollowsTheRingSideways()
        {
            using var play = new Play(tutorialDone: true);
            play.StartRun();
            // Early on, the tube keeps near its start.
            play.Steer(1f, () => 0.45f);
            // Held toward 0.45 for a second, the camera must report 0.50; steering back to 0 must
            // bring it to 0.00.
            Assert.EndsWith("camera x 0.50", play.Run("look"));
            play.Steer(1f, () => 0f);
            Assert.EndsWith("camera x 0.00", play.Run("look"));
        }

        /// <summary>
        /// Samples a value once a frame for the given time.
        /// </summary>
        private static List<T> Watch<T>(Play play, float seconds, System.Func<T> value)
        {
            var seen = new List<T>();
            // A second gives 60 samples and eight seconds give 480. Each sample is taken after its
            // frame's wait.
            for (int frame = 0; frame < seconds * 60; frame++)
            {
                play.Wait(1f / 60f);
                seen.Add(value());
            }
            return seen;
        }

        [Fact]
        public void TheScreensEffectsRun()
        {
            using var play = new Play(tutorialDone: true);
            // Emptying the log leaves only the shop's own output for the sound check.
            play.Log();
            play.Click("ShopButton", 0.3f);
            Assert.Contains("Sound: Sounds 8", play.Log());
            play.Click("ShopCloseButton", 1.5f);

            // The crown blinks for two seconds once the run holds the record.
            play.StartRun();
            var crown = GameObject.Find("Crown").GetComponent<UISprite>();
            var blink = new List<float>();
            // until never returns true, so the lambda only records the crown's alpha each frame,
            // up to 150 samples in 2.5 seconds.
            play.Steer(2.5f, until: () => { blink.Add(crown.alpha); return false; });
            // Skipping the first 60 samples requires a fully hidden frame after the first second.
            // The next check shows the blink ends visible.
            Assert.Contains(0f, blink.Skip(60));
            Assert.Equal(1f, crown.alpha);

            // The new-skin button's label cycles colours and its skins take turns.
            play.Run("AddCrystalls 100");
            play.EndRun();
            var label = GameObject.Find("NewSkinLabel").GetComponent<UILabel>();
            // At least three distinct colours in one second mean the label cycles rather than
            // holding one tint.
            Assert.True(Watch(play, 1f, () => label.color).Distinct().Count() >= 3);
            var skins = GameObject.Find("SkinRotator").transform;
            Assert.Equal(10, skins.childCount);
            // Each sample is the array of indices of the active skins at that frame.
            var shown = Watch(play, 8f, () => Enumerable.Range(0, 10).Where(i => skins.GetChild(i).gameObject.activeSelf).ToArray());
            Assert.All(shown, active => Assert.True(active.Length <= 1));
            // At most one skin shows at a time, and over eight seconds all ten take a turn.
            Assert.Equal(10, shown.SelectMany(active => active).Distinct().Count());

            // The spinner button's diamonds light in turn and its price changes.
            Assert.True(Play.Seen("SpinnerRotatorPrice"));
            var diamonds = Enumerable.Range(0, 4).Select(i => GameObject.Find($"Diamond{i}").GetComponent<UISprite>()).ToArray();
            // FindIndex gives -1 on frames with no white diamond. Those frames are dropped, and
            // the rest must cover indices 0 to 3.
            var lit = Watch(play, 4.5f, () => System.Array.FindIndex(diamonds, d => d.color == Color.white));
            Assert.Equal(new[] { 0, 1, 2, 3 }, lit.Where(i => i >= 0).Distinct().OrderBy(i => i));
        }
    }
}
