// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): time, screen,
// application, log, input, device, saved preferences, scenes and the cloning of objects.
// There is no device: a vibration and an opened address are logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeAsDouble;

        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; } = 1f / 60f;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;

        public static int height { get; private set; } = 1920;

        /// <summary>
        /// The fullscreen argument is ignored and only the two sizes are stored, whereas Unity also
        /// applies the fullscreen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>
    /// Unity's enum also has ReachableViaCarrierDataNetwork between these two, so
    /// ReachableViaLocalAreaNetwork is 1 here but 2 in Unity.
    /// </summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// This can be set here, whereas Unity's internetReachability is read-only and reports the
        /// device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Where saved data lives; the start may point it elsewhere.
        /// </summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QuadaNex");

        public static void OpenURL(string url) => Debug.Log("Open URL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>
        /// True during the frame after the start pressed the key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Vibrate");
    }

    /// <summary>
    /// Saved preferences: a file under persistentDataPath that survives restarts, written on
    /// every change and read again when something else has changed it.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _file;
        private static DateTime _written;

        private static Dictionary<string, string> Values
        {
            get
            {
                // Unity keeps preferences in a per-platform store, such as the registry on
                // Windows, rather than in a JSON file under persistentDataPath.
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_file != file || (File.Exists(file) && File.GetLastWriteTimeUtc(file) != _written))
                {
                    _file = file;
                    _written = File.GetLastWriteTimeUtc(file);
                    _values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(_file, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
            _written = File.GetLastWriteTimeUtc(_file);
        }
    }

    /// <summary>
    /// Instantiate: the clone of a hierarchy. Serialized fields (public or [SerializeField]) are
    /// copied; references to objects inside the original point at their clones; arrays, lists
    /// and [Serializable] classes are copied, not shared.
    /// </summary>
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original)
        {
            var source = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = Copy(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            Host.Awaken(root);
            return (Object)map[original];
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            map[source] = go;
            map[source.transform] = go.transform;
            if (!source.activeSelf) go.SetActive(false);
            go.transform.SetParent(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localEulerAngles = source.transform.localEulerAngles;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                Host.Attach(go, clone);
                map[c] = clone;
            }
            foreach (var child in source.transform.children) Copy(child.gameObject, go.transform, map);
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Serialized(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var clone) ? clone : o;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            var type = value.GetType();
            // Here structs, and class instances without [Serializable] (delegates included), reach
            // the clone as they are. Unity's Instantiate goes through its serializer, which skips
            // custom structs and classes without [Serializable] and skips delegates, so in Unity
            // such fields keep the clone's own initial values instead.
            if (type.IsValueType || type == typeof(string) || value is Delegate || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            var instance = RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, instance, map);
            return instance;
        }

        private static FieldInfo[] Serialized(Type type)
        {
            if (fields.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly));
            }
            return fields[type] = list.ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Destroys the scene's objects and builds the scene again as the start registered it,
        /// before the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Host.LoadScene(sceneBuildIndex);
    }
}
