// Stand-in for the Unity engine (UnityEngine): the player loop. Unity itself is the host that
// loads a scene and drives the scripts; here the program that plays Unity's part (the start)
// registers how scene 0 is built and steps the frames through this class. Per frame: trigger
// contacts, Start, Update, invokes, coroutines, LateUpdate, end-of-frame coroutines; a scene
// asked for is loaded before the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The door through which the start plays the engine's part.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static int _loading;
        private static int _pendingScene = -1;
        private static int _phase;

        /// <summary>
        /// The messages and exceptions logged as errors, in order; the tests read them.
        /// </summary>
        public static readonly List<string> Errors = new List<string>();

        internal static int frameCount { get; private set; }

        /// <summary>
        /// Registers how a scene is built for SceneManager.LoadScene.
        /// </summary>
        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        /// <summary>
        /// Runs one frame of fixed length.
        /// </summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            if (_pendingScene >= 0) LoadPendingScene();
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.timeAsDouble += deltaTime;
            Time.time = (float)Time.timeAsDouble;
            _phase = 1;
            Physics.Step();
            var scripts = components.OfType<MonoBehaviour>().ToArray();
            foreach (var b in scripts)
            {
                if (!b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine) StartRoutine(b, routine, null);
                }
            }
            Broadcast(scripts, "Update");
            RunInvokes();
            RunRoutines(false);
            Broadcast(scripts, "LateUpdate");
            _phase = 2;
            RunRoutines(true);
            Input.down.Clear();
            _phase = 0;
        }

        /// <summary>
        /// The app goes to the background (true) or comes back (false).
        /// </summary>
        public static void Pause(bool paused)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnApplicationPause", paused);
            }
        }

        /// <summary>
        /// The back key, down for the next frame.
        /// </summary>
        public static void PressKey(KeyCode key) => Input.down.Add(key);

        private static void Broadcast(MonoBehaviour[] scripts, string message)
        {
            foreach (var b in scripts)
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, message);
            }
        }

        internal static void LogError(string message, Exception e = null)
        {
            if (e != null)
            {
                // The game's own frames, not the engine's.
                var frames = (e.StackTrace ?? "").Split('\n').Where(f => !f.Contains(" System.") && !f.Contains(" UnityEngine.Host"));
                message = $"{e.GetType().Name} in {message}: {e.Message}\n{string.Join("\n", frames)}";
            }
            Errors.Add(message);
            Console.WriteLine("Error: " + message);
        }

        #region Scenes

        /// <summary>
        /// As in Unity, the scene is loaded at the start of the next frame.
        /// </summary>
        internal static void LoadScene(int index) => _pendingScene = index;

        private static void LoadPendingScene()
        {
            int index = _pendingScene;
            _pendingScene = -1;
            foreach (var go in objects) go.destroyed = true;
            foreach (var c in components) c.destroyed = true;
            objects.Clear();
            components.Clear();
            routines.Clear();
            invokes.Clear();
            Physics.Clear();
            Load(scenes[index]);
        }

        /// <summary>
        /// Builds objects with Awake and OnEnable held back until the whole build is done, as a
        /// scene is deserialized before its scripts wake.
        /// </summary>
        internal static void Load(Action build)
        {
            _loading++;
            try
            {
                build();
            }
            finally
            {
                _loading--;
            }
            foreach (var go in objects.ToArray())
            {
                if (go.transform.parent == null) Awaken(go);
            }
        }

        #endregion

        #region Life cycle

        internal static void Attach(GameObject go, Component component)
        {
            component.gameObject = go;
            go.components.Add(component);
            components.Add(component);
        }

        /// <summary>
        /// Awake and OnEnable for the components of an active hierarchy that have not woken yet.
        /// </summary>
        internal static void Awaken(GameObject go)
        {
            if (_loading == 0 && go.activeInHierarchy) Wake(go, false);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (!active) Sleep(go);
            else if (_loading == 0) Wake(go, true);
        }

        private static void Wake(GameObject go, bool reenable)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b))
                {
                    c.awoken = true;
                }
                else if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                    if (b.enabled) Call(b, "OnEnable");
                }
                else if (reenable && b.enabled)
                {
                    Call(b, "OnEnable");
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Wake(child.gameObject, reenable);
            }
        }

        /// <summary>
        /// OnDisable for a hierarchy that goes inactive; its coroutines stop and its colliders
        /// lose their contacts.
        /// </summary>
        private static void Sleep(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    if (b.awoken && b.enabled) Call(b, "OnDisable");
                    StopRoutines(b, null);
                }
                if (c is Collider col) col.epoch++;
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Sleep(child.gameObject);
            }
        }

        #endregion

        #region Messages

        /// <summary>
        /// Calls a method by name, private ones and those of base classes too; the overload with
        /// as many parameters as values is chosen. An exception is logged, as Unity does.
        /// </summary>
        internal static object Call(Component target, string name, params object[] args)
        {
            var method = FindMethod(target.GetType(), name, args.Length);
            if (method == null) return null;
            var parameters = method.GetParameters();
            if (parameters.Length > args.Length)
            {
                args = args.Concat(parameters.Skip(args.Length).Select(p => p.HasDefaultValue ? p.DefaultValue : null)).ToArray();
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogError($"{target.GetType().Name}.{name} on '{target.name}'", e.InnerException);
                return null;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == argCount)
                    ?? candidates.FirstOrDefault(m => m.GetParameters().Length > argCount && m.GetParameters().Skip(argCount).All(p => p.HasDefaultValue));
            }
            return methods[(type, name, argCount)] = found;
        }

        #endregion

        #region Invokes

        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
            public int frame;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.timeAsDouble + time, repeat = repeat, frame = frameCount });
        }

        private static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.frame >= frameCount || Time.timeAsDouble < i.due - 1e-9 || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.due += i.repeat;
                else invokes.Remove(i);
                if (i.owner.destroyed) invokes.Remove(i);
                else Call(i.owner, i.method);
            }
        }

        #endregion

        #region Coroutines

        internal sealed class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Coroutine handle;
            public object wait;
            public double due;
            public int frame;
            public bool endPhase;
            public bool done;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, name = name };
            r.handle = new Coroutine(r);
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
            return r.handle;
        }

        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            foreach (var r in routines.Where(r => r.owner == owner && (name == null || r.name == name)).ToArray())
            {
                r.done = true;
                routines.Remove(r);
            }
        }

        private static void RunRoutines(bool endPhase)
        {
            foreach (var r in routines.ToArray())
            {
                if (r.done || r.owner.destroyed) continue;
                bool ready = r.wait switch
                {
                    WaitForEndOfFrame _ => endPhase && (r.frame < frameCount || r.endPhase),
                    WaitForSeconds w => !endPhase && r.frame < frameCount && Time.timeAsDouble >= r.due - 1e-9,
                    Coroutine c => !endPhase && c.routine.done,
                    _ => !endPhase && r.frame < frameCount,
                };
                if (ready) Advance(r);
            }
        }

        /// <summary>
        /// Runs the routine to its next yield. A yielded IEnumerator runs at once as a nested
        /// routine, and the outer one goes on when it ends.
        /// </summary>
        private static void Advance(Routine r)
        {
            while (!r.done)
            {
                var top = r.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogError($"a coroutine of {r.owner.GetType().Name} on '{r.owner.name}'", e);
                    r.done = true;
                    routines.Remove(r);
                    return;
                }
                if (r.done) return;
                if (!moved)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0)
                    {
                        r.done = true;
                        routines.Remove(r);
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                if (current is Coroutine c && (c.routine == null || c.routine.done)) continue;
                r.wait = current;
                r.frame = frameCount;
                r.endPhase = _phase == 1;
                if (current is WaitForSeconds w) r.due = Time.timeAsDouble + w.seconds;
                return;
            }
        }

        #endregion
    }

    /// <summary>
    /// A running coroutine, as StartCoroutine returns it.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly Host.Routine routine;

        internal Coroutine(Host.Routine routine) => this.routine = routine;
    }

    /// <summary>
    /// Resumes a coroutine once the given time has passed.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// Resumes a coroutine after LateUpdate of the frame.
    /// </summary>
    public sealed class WaitForEndOfFrame
    {
    }
}
