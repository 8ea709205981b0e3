/*
 * Plays one endless run. Steering down the tube's middle for six seconds must keep the game going,
 * raise score and speed, and keep the spline built more than 50 units ahead. Steering one unit to
 * the side must end the run and save and submit the score. Play.Steer stops on its own once the
 * state leaves Game.
 */
using System.Linq;
using Dreamteck.Splines;
using UnityEngine;
using Xunit;

namespace QuadaNex.Tests
{
    /// <summary>
    /// The endless run, and the rules it rests on.
    /// </summary>
    public class RunTests
    {
        [Fact]
        public void AnEndlessRunScoresUntilTheRingLeavesTheTube()
        {
            using var play = new Play(tutorialDone: true);
            play.StartRun();
            var spline = Object.FindObjectOfType<SplineComputer>();
            play.Steer(6f);
            Assert.Equal(EGameState.Game, play.State);
            var player = PlayerController.Instance;
            Assert.True(GUIController.Instance.Scores >= 8, $"score {GUIController.Instance.Scores}");
            Assert.True(player.Speed > 20f, $"speed {player.Speed}");
            Assert.True(spline.GetPoints().Last().position.z > player.transform.position.z + 50f);

            // Held off to the side, the ring leaves the tube.
            play.Steer(3f, () => GameObject.Find("TubeCenter").transform.position.x + 1f);
            play.Wait(0.1f);
            Assert.Equal(EGameState.GameOver, play.State);
            int score = GUIController.Instance.Scores;
            // The first run's score becomes the saved best.
            Assert.Equal(score, SavingData.GetData("BestScore"));
            Assert.Contains($"score {score} submitted", play.Log());
        }
    }
}
