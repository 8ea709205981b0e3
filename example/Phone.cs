using System;
using System.Globalization;
using System.Linq;
using HedgehogTeam.EasyTouch;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QuadaNex.Example
{
    /// <summary>
    /// The phone the game runs on, as the start plays it: typed lines become taps, drags of the
    /// ring, the back key, the app going to the background and back, waits, the debug console's
    /// commands and looks at the screen. Frames run only while the player waits or drags.
    /// </summary>
    public class Phone
    {
        public const float FrameTime = 1f / 60f;

        public const string Help = "click NAME | drag DX [SECONDS] | swipe N | back | pause | resume | wait SECONDS | look [NAME] | a console command | quit";

        /// <summary>
        /// Loads scene 0, with its saves under dataPath, and shows its first frame.
        /// </summary>
        public Phone(string dataPath, int width = 1080, int height = 1920)
        {
            Application.persistentDataPath = dataPath;
            Screen.SetResolution(width, height, true);
            Host.RegisterScene(0, GameScene.Build);
            SceneManager.LoadScene(0);
            Host.Step(FrameTime);
        }

        /// <summary>
        /// Plays one typed line; returns what the player sees of it, if anything.
        /// </summary>
        public string Run(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return null;
            string argument = words.Length > 1 ? words[1] : null;
            switch (words[0].ToLowerInvariant())
            {
                case "help":
                    return Help;
                case "click":
                    return Click(argument);
                case "drag":
                    return Drag(Number(argument), words.Length > 2 ? Number(words[2]) : 0f);
                case "swipe":
                    return Swipe((int)Number(argument));
                case "back":
                    Back();
                    return null;
                case "pause":
                    Host.Pause(true);
                    return null;
                case "resume":
                    Host.Pause(false);
                    return null;
                case "wait":
                    Wait(Number(argument));
                    return null;
                case "look":
                    return argument == null ? Look() : Look(argument);
            }
            return CommandHandlers.Execute(line);
        }

        private static float Number(string word)
        {
            return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0f;
        }

        public void Wait(float seconds)
        {
            for (int frames = (int)Math.Round(seconds / FrameTime); frames > 0; frames--)
            {
                Host.Step(FrameTime);
            }
        }

        /// <summary>
        /// Taps a button or toggle the player can see, unless a screen with a collider over it
        /// takes the tap.
        /// </summary>
        public string Click(string name)
        {
            var target = Visible(name);
            if (target == null) return $"No {name} on the screen";
            var cover = Catcher(c => c.GetComponent<UIPanel>() != null && !c.GetComponentsInChildren<Transform>().Contains(target.transform));
            if (cover != null) return $"The tap lands on {cover.name}";
            target.SendMessage("OnClick");
            return null;
        }

        /// <summary>
        /// A finger on the ring moves by dx, spread over the given time, then lifts unless told
        /// not to. Where an interface area catches the touch (the menu's swipe area, the pause
        /// screen), the ring does not move.
        /// </summary>
        public string Drag(float dx, float seconds = 0f, bool lift = true)
        {
            var area = Catcher(c => c.GetComponent<UIWidget>() != null || c.GetComponent<UIPanel>() != null);
            if (area != null) return $"The touch lands on {area.name}";

            var finger = PlayerController.Instance.transform.GetChild(0).GetComponent<QuickDrag>();
            int frames = seconds > 0f ? Math.Max(1, (int)Math.Round(seconds / FrameTime)) : 1;
            for (int i = 0; i < frames; i++)
            {
                finger.Drag(dx / frames);
                if (seconds > 0f) Host.Step(FrameTime);
            }
            if (lift) finger.Release();
            return null;
        }

        /// <summary>
        /// The first interface area of the given kind, seen and with its collider on.
        /// </summary>
        private static BoxCollider Catcher(Func<BoxCollider, bool> kind)
        {
            return UnityEngine.Object.FindObjectsOfType<BoxCollider>().FirstOrDefault(c => c.enabled && kind(c) && IsVisible(c.gameObject));
        }

        /// <summary>
        /// The finger leaves the ring.
        /// </summary>
        public void Lift()
        {
            PlayerController.Instance.transform.GetChild(0).GetComponent<QuickDrag>().Release();
        }

        /// <summary>
        /// Browses the open shop list by n skins: the list moves and stops with the skin in the
        /// middle.
        /// </summary>
        public string Swipe(int skins)
        {
            var manager = MainSkinManager.Instance.GetCurrentSkinManager();
            if (!IsVisible(manager.gameObject)) return "No skin list on the screen";
            var view = manager.GetComponentsInChildren<UIScrollView>()[0];
            var list = manager.GetComponentsInChildren<UICenterOnChild>()[0];
            var items = Enumerable.Range(0, list.transform.childCount).Select(list.transform.GetChild).ToList();
            int last = Math.Min(items.Count - 1, list.GetComponent<UIWrapContent>().maxIndex);
            int index = list.centeredObject == null ? 0 : items.IndexOf(list.centeredObject.transform);
            view.onMomentumMove?.Invoke();
            list.CenterOn(items[Math.Clamp(index + skins, 0, last)]);
            Wait(FrameTime);
            view.onStoppedMoving?.Invoke();
            return null;
        }

        public void Back()
        {
            Host.PressKey(KeyCode.Escape);
            Host.Step(FrameTime);
        }

        public string Look()
        {
            var player = PlayerController.Instance;
            return string.Format(CultureInfo.InvariantCulture, "GameState {0} | score {1} | coins {2} | best {3} | speed {4:0.0} | ring x {5:0.00} | tube x {6:0.00} | field of view {7} | camera x {8:0.00}",
                GameController.Instance.GameState, GUIController.Instance.Scores, SavingData.GetData("Coins"), SavingData.GetData("BestScore"),
                player.Speed, player.BodyXPosition, GameObject.Find("TubeCenter").transform.position.x,
                UnityEngine.Object.FindObjectOfType<Camera>().fieldOfView, player.transform.GetChild(1).localPosition.x);
        }

        /// <summary>
        /// A named object: whether it is active and seen, its local position, its alpha and its
        /// text.
        /// </summary>
        public string Look(string name)
        {
            var target = Visible(name) ?? GameObject.Find(name);
            if (target == null) return $"No active {name}";
            var widget = target.GetComponent<UIWidget>();
            var panel = target.GetComponent<UIPanel>();
            var label = target.GetComponent<UILabel>();
            var at = target.transform.localPosition;
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}, at ({2}, {3}, {4}){5}{6}", name, IsVisible(target) ? "seen" : "active, not seen", at.x, at.y, at.z,
                widget != null ? $", alpha {widget.alpha:0.00}" : panel != null ? $", alpha {panel.alpha:0.00}" : "",
                label != null ? $", text \"{label.text}\"" : "");
        }

        /// <summary>
        /// The first object of that name the player can see.
        /// </summary>
        public static GameObject Visible(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(go => go.name == name && IsVisible(go));
        }

        /// <summary>
        /// Seen: active, not scaled to nothing, and neither it nor a parent faded out.
        /// </summary>
        public static bool IsVisible(GameObject go)
        {
            if (!go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                var scale = t.localScale;
                var widget = t.GetComponent<UIWidget>();
                var panel = t.GetComponent<UIPanel>();
                if (scale.x == 0f || scale.y == 0f || (widget != null && widget.alpha < 0.01f) || (panel != null && panel.alpha < 0.01f)) return false;
            }
            return true;
        }
    }
}
