using System;
using System.IO;
using System.Linq;
using QuadaNex.Example;
using Services;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuadaNex.Tests
{
    /// <summary>
    /// A player with the game on a phone, as the start builds it, with a save folder of its own.
    /// What the game logs is kept; no engine error may be logged by the end, when videos are
    /// watched again.
    /// </summary>
    public sealed class Play : IDisposable
    {
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _log = new StringWriter();
        public readonly string Data = Path.Combine(Path.GetTempPath(), "quadanex-tests", Guid.NewGuid().ToString("N"));

        public Phone Phone { get; private set; }

        /// <summary>
        /// Starts the game and waits until the preloader has gone, unless told not to. A player
        /// who has done the tutorial on an earlier launch starts again without it.
        /// </summary>
        public Play(bool toMenu = true, bool tutorialDone = false, int width = 1080, int height = 1920)
        {
            Host.Errors.Clear();
            Console.SetOut(_log);
            _width = width;
            _height = height;
            Start(toMenu && !tutorialDone);
            if (tutorialDone)
            {
                SavingData.SetData("Tutorial", 0);
                Start(toMenu);
            }
        }

        private readonly int _width;
        private readonly int _height;

        public void Start(bool toMenu = true)
        {
            Phone = new Phone(Data, _width, _height);
            if (toMenu) Wait(6f);
        }

        /// <summary>
        /// What was logged since the last call.
        /// </summary>
        public string Log()
        {
            var text = _log.ToString();
            _log.GetStringBuilder().Clear();
            return text;
        }

        public string Run(string line) => Phone.Run(line);

        public void Wait(float seconds) => Phone.Wait(seconds);

        /// <summary>
        /// Taps what the player sees, then waits as long as asked.
        /// </summary>
        public void Click(string name, float wait = 0f)
        {
            Assert.Null(Phone.Click(name));
            Wait(wait);
        }

        public EGameState State => GameController.Instance.GameState;

        public static bool Seen(string name) => Phone.Visible(name) != null;

        /// <summary>
        /// Play, then a drag of the ring to start the run.
        /// </summary>
        public void StartRun()
        {
            Click("PlayButton");
            Assert.Null(Phone.Drag(0f));
            Assert.Equal(EGameState.Game, State);
        }

        /// <summary>
        /// Keeps a finger on the ring and follows the target (the tube's middle by default) for
        /// the given time, as a player watching the screen.
        /// </summary>
        public void Steer(float seconds, Func<float> target = null, Func<bool> until = null)
        {
            target ??= TubeCenter;
            for (int left = (int)(seconds * 60); left > 0 && State == EGameState.Game; left--)
            {
                Phone.Drag((target() - PlayerController.Instance.BodyXPosition) * 0.5f, 0f, false);
                Wait(1f / 60f);
                if (until != null && until()) break;
            }
            Phone.Lift();
        }

        /// <summary>
        /// Lets the ring leave the tube and says no to a continue, if one is offered: the
        /// game-over screen shows.
        /// </summary>
        public void EndRun()
        {
            Steer(3f, () => TubeCenter() + 1f);
            Wait(1f);
            if (Seen("ContinueCloseButton")) Click("ContinueCloseButton");
            Wait(1f);
        }

        /// <summary>
        /// The name of each skin of a shop list, in its order, and the one in the middle.
        /// </summary>
        public static (string[] skins, string middle) ShopList()
        {
            var list = MainSkinManager.Instance.GetCurrentSkinManager().GetComponentsInChildren<UICenterOnChild>()[0];
            var skins = Enumerable.Range(0, list.transform.childCount).Select(i => list.transform.GetChild(i).name).ToArray();
            return (skins, list.centeredObject?.name);
        }

        /// <summary>
        /// Swipes the open shop list until the given skin stands in the middle.
        /// </summary>
        public void SwipeTo(int skin)
        {
            var (skins, middle) = ShopList();
            Assert.Null(Run($"swipe {skin - Array.IndexOf(skins, middle)}"));
            Wait(0.5f);
            Assert.Equal(skin.ToString("00"), ShopList().middle);
        }

        /// <summary>
        /// Aims at the nearest crystal ahead, as far as the tube lets it.
        /// </summary>
        public static float NextCrystal()
        {
            float z = PlayerController.Instance.transform.position.z, center = TubeCenter();
            var crystal = All("Crystal(Clone)").Where(c => c.transform.position.z > z && c.transform.position.z < z + 3f)
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
            return crystal == null ? center : Mathf.Clamp(crystal.transform.position.x, center - 0.5f, center + 0.5f);
        }

        public static float TubeCenter() => GameObject.Find("TubeCenter").transform.position.x;

        /// <summary>
        /// Every object of that name.
        /// </summary>
        public static GameObject[] All(string name) => Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ToArray();

        public void Dispose()
        {
            Console.SetOut(_console);
            AdNetwork.Video = VideoAnswer.Watched;
            try
            {
                Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
            }
            finally
            {
                Directory.Delete(Data, true);
            }
        }
    }
}
