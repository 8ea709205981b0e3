using System;
using System.IO;
using System.Linq;
using QuadaNex.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuadaNex.Tests
{
    /// <summary>
    /// A player with the game on a phone, as the start builds it, with a save folder of its own.
    /// What the game logs is kept; no engine error may be logged by the end.
    /// </summary>
    public sealed class Play : IDisposable
    {
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _log = new StringWriter();
        public readonly string Data = Path.Combine(Path.GetTempPath(), "quadanex-tests", Guid.NewGuid().ToString("N"));

        public Phone Phone { get; private set; }

        /// <summary>
        /// Starts the game and waits until the preloader has gone, unless told not to.
        /// </summary>
        public Play(bool toMenu = true)
        {
            Host.Errors.Clear();
            Console.SetOut(_log);
            Start(toMenu);
        }

        public void Start(bool toMenu = true)
        {
            Phone = new Phone(Data);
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

        public void Click(string name) => Assert.Null(Phone.Click(name));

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
        public void Steer(float seconds, Func<float> target = null)
        {
            target ??= () => GameObject.Find("TubeCenter").transform.position.x;
            for (int frame = (int)(seconds * 60); frame > 0 && State == EGameState.Game; frame--)
            {
                Phone.Drag((target() - PlayerController.Instance.BodyXPosition) * 0.5f, 0f, false);
                Wait(1f / 60f);
            }
            Phone.Lift();
        }

        /// <summary>
        /// The x of the nearest ring ahead, or else of the tube's middle.
        /// </summary>
        public static float NextRing()
        {
            var ring = RingsManager.Instance.GetFirstRing();
            return ring != null && ring.position.z - PlayerController.Instance.transform.position.z < 12f
                ? ring.position.x : GameObject.Find("TubeCenter").transform.position.x;
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            try
            {
                Assert.Empty(Host.Errors);
            }
            finally
            {
                Directory.Delete(Data, true);
            }
        }
    }
}
