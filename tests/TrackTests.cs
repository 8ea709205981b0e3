/*
 * Steers the player through the Play harness to check what the generated track holds: ring combo
 * scoring and ring growth, ring placement on spline points, crystal pickups with their pooled
 * effects, the ghost bonus and the first-run tutorial stop. Score checks go through RingScores, a
 * predicate polled as Steer's until argument, so a run is steered until enough rings have been
 * counted. Placement is checked by looking up each ring's and crystal's z among the spline point
 * positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dreamteck.Splines;
using UnityEngine;
using QuadaNex.Example;
using Xunit;
using Object = UnityEngine.Object;

namespace QuadaNex.Tests
{
    /// <summary>
    /// What the track holds: rings, crystals, the ghost and the tutorial before the first
    /// ring.
    /// </summary>
    public class TrackTests
    {
        /// <summary>
        /// The score of each ring taken: a frame's score jump, less the distance point.
        /// </summary>
        private static Func<bool> RingScores(List<int> scores, int count)
        {
            // The baseline is the score when the predicate is made, so only later jumps count. On
            // each poll, a jump from 5 up to 999 is taken as one ring and rounded down to a
            // multiple of 5, so 16 becomes 15. Smaller jumps and jumps of 1000 or more are
            // ignored.
            int last = GUIController.Instance.Scores;
            return () =>
            {
                int jump = GUIController.Instance.Scores - last;
                last = GUIController.Instance.Scores;
                if (jump >= 5 && jump < 1000) scores.Add(jump - jump % 5);
                return scores.Count >= count;
            };
        }

        private static Transform NextRing() => RingsManager.Instance.GetFirstRing();

        [Fact]
        public void RingsInACombo_ScoreMoreUpToTheCap_AndGrowTheRing_UntilOneBreaks()
        {
            using var play = new Play(tutorialDone: true);
            play.StartRun();
            var scores = new List<int>();
            play.Steer(60f, until: RingScores(scores, 12));
            // Each ring in an unbroken combo scores 5 more than the one before, up to 50, so
            // twelve rings give ten rising values and then two capped ones.
            Assert.Equal(new[] { 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 50, 50 }, scores);
            play.Steer(0.3f);
            Assert.True(GameObject.Find("Body").transform.localScale.x > 1f);
            Assert.True(NextRing().localScale.x > 0.96f, "the rings ahead grow with the player's ring");

            // The rim of the next ring, on the tube's side of it, breaks the combo.
            play.Log();
            // The target is the tube centre until the next ring is within 4 units ahead. Then it
            // is the ring's x shifted 0.4 towards the centre's side, so the player meets the rim.
            // Steering stops once Sounds 1 is logged.
            play.Steer(30f, () =>
            {
                var ring = NextRing();
                float center = Play.TubeCenter();
                if (ring == null || ring.position.z - PlayerController.Instance.transform.position.z > 4f) return center;
                return ring.position.x + (center >= ring.position.x ? 0.4f : -0.4f);
            }, () => play.Log().Contains("Sounds 1"));
            play.Steer(0.3f);
            // After the break the ring is back to scale 1 to three places, the run goes on, and
            // the next ring scores 5 again.
            Assert.Equal(1f, GameObject.Find("Body").transform.localScale.x, 3);
            scores.Clear();
            play.Steer(30f, until: RingScores(scores, 1));
            Assert.Equal(EGameState.Game, play.State);
            Assert.Equal(new[] { 5 }, scores);
        }

        [Fact]
        public void RingChainsArePlacedOnTrackPointsApart_AndNoCrystalSharesTheirPoint()
        {
            using var play = new Play(tutorialDone: true);
            var gaps = new List<int>();
            // Each visit to the levels list builds a new track for the endless level.
            for (int visit = 0; visit < 30 && !(gaps.Contains(2) && gaps.Any(gap => gap >= 5)); visit++)
            {
                var points = Object.FindObjectOfType<SplineComputer>().GetPoints().Select(p => p.position.z).ToList();
                // Each ring is mapped to the index of the spline point with exactly its z, so -1
                // would mean a ring off every point. Gaps accumulate over visits: rings at indices
                // 3, 5 and 11 add gaps 2 and 6, both allowed.
                var rings = Play.All("Ring(Clone)").Select(r => points.IndexOf(r.transform.position.z)).OrderBy(i => i).ToArray();
                Assert.DoesNotContain(-1, rings);
                gaps.AddRange(rings.Skip(1).Select((ring, i) => ring - rings[i]));
                Assert.All(gaps, gap => Assert.True(gap == 2 || gap >= 5, $"ring gaps {string.Join(",", gaps)}"));
                var crystals = Play.All("Crystal(Clone)").Select(c => c.transform.position.z).ToArray();
                Assert.NotEmpty(crystals);
                Assert.DoesNotContain(crystals, z => rings.Any(i => points[i] == z));

                play.Click("LevelsButton", 0.5f);
                play.Click("LevelsCloseButton", 0.5f);
            }
            Assert.Contains(2, gaps);
            Assert.Contains(gaps, gap => gap >= 5);
        }

        [Fact]
        public void ACrystalTakenAddsASavedCoin_AndItsEffectGoesBackToItsPool()
        {
            using var play = new Play(tutorialDone: true);
            play.StartRun();
            // Every effect seen on the screen.
            var effects = new HashSet<GameObject>();
            // A crystal ahead shrunk by an earlier pickup's tween.
            bool shrunk = false;
            // Every poll records the visible effects and whether a crystal model more than 1 unit
            // ahead has a scale below 9. coinsReach(0) is always met on coins, so such polls wait
            // only on their other condition.
            Func<int, Func<bool>> coinsReach = coins => () =>
            {
                effects.UnionWith(Play.All("CrystalEffect(Clone)"));
                float z = PlayerController.Instance.transform.position.z + 1f;
                shrunk |= Play.All("CrystalModel").Any(m => m.transform.position.z > z && m.transform.localScale.x < 9f);
                return SavingData.GetData("Coins") >= coins;
            };
            play.Steer(40f, Play.NextCrystal, coinsReach(1));
            Assert.Equal("1", GameObject.Find("CoinsLabel").GetComponent<UILabel>().text);
            Assert.Single(effects);

            // Waits until every effect seen is inactive again. The next pickup must reuse one of
            // them, so the count of distinct effects stays the same.
            play.Steer(5f, until: () => coinsReach(0)() && effects.All(e => !e.activeSelf));
            Assert.All(effects, e => Assert.False(e.activeSelf));
            int made = effects.Count;
            play.Steer(40f, Play.NextCrystal, coinsReach(SavingData.GetData("Coins") + 1));
            Assert.Equal(made, effects.Count);
            // Crystals used again further on are whole.
            play.Steer(10f, Play.NextCrystal, () => coinsReach(0)() && shrunk);
            Assert.False(shrunk);

            // The next run's track has its crystals again.
            play.EndRun();
            play.Click("GameOverCloseButton", 1f);
            Assert.Contains(Play.All("Crystal(Clone)"), c => c.activeInHierarchy);
        }

        [Fact]
        public void TheGhostAppearsAhead_AndPassingItGives1000()
        {
            using var play = new Play(tutorialDone: true);
            // Spawn probability is forced to 1 on the player's private field before the level is
            // reloaded.
            GameScene.Set(PlayerController.Instance, ("_probabilitySpawnGhos", 1f));
            // Leaving the levels list loads the endless level again, and with it the ghost's roll.
            play.Click("LevelsButton", 0.5f);
            play.Click("LevelsCloseButton", 0.5f);
            play.StartRun();

            var ghost = GameObject.Find("Ghost").transform;
            // The ghost's z first drops below 1000 with the ghost more than 5 units ahead. Once
            // its z reads exactly 1000 again, the score must have risen by at least 1000.
            play.Steer(30f, until: () => ghost.position.z < 1000f);
            Assert.True(ghost.position.z > PlayerController.Instance.transform.position.z + 5f);
            int before = GUIController.Instance.Scores;
            play.Steer(10f, until: () => ghost.position.z == 1000f);
            Assert.True(GUIController.Instance.Scores - before >= 1000);
        }

        [Fact]
        public void TheFirstRunStopsBeforeTheFirstRing_UntilTheRingIsTaken_Once()
        {
            // Without tutorialDone, the first run halts in the Tutorial state within 10 units of
            // the first ring and shows the hint.
            using var play = new Play();
            play.StartRun();
            play.Steer(30f);
            Assert.Equal(EGameState.Tutorial, play.State);
            Assert.True(Vector3.Distance(PlayerController.Instance.transform.position, NextRing().position) < 10f);
            play.Wait(0.5f);
            Assert.True(Play.Seen("TutorialHint"));

            // A drag of 0 returns null and resumes the game. Taking the ring hides the hint and
            // saves Tutorial as 0, so after a restart the first ring scores without a stop.
            Assert.Null(play.Phone.Drag(0f));
            Assert.Equal(EGameState.Game, play.State);
            var scores = new List<int>();
            play.Steer(5f, until: RingScores(scores, 1));
            play.Wait(0.5f);
            Assert.False(Play.Seen("TutorialHint"));
            Assert.Equal(0, SavingData.GetData("Tutorial"));

            play.Start();
            play.StartRun();
            scores.Clear();
            play.Steer(30f, until: RingScores(scores, 1));
            Assert.Single(scores);
        }
    }
}
