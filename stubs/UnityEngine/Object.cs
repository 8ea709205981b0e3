// Stand-in for the Unity engine (UnityEngine): the object model the game's scripts are written
// against: objects, game objects, components, behaviours and the transform hierarchy. It is a
// plain stand-in: nothing is drawn. Host.cs runs the frames, the messages and the coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string _name;

        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => ReferenceEquals(this, other) || (other is null && destroyed);

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name;

        /// <summary>
        /// Clones the object's whole hierarchy as a live root; see Cloner for what is copied.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        /// <summary>
        /// The first component of the type on an active object, or null.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// The components of the type on active objects, in the order they were made.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.components.OfType<T>().Where(c => !(c as Component).destroyed && (c as Component).gameObject.activeInHierarchy).ToArray();
    }

    /// <summary>
    /// A named object with a transform, components, a tag and an active flag.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Host.Attach(this, transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelf) return false;
                }
                return true;
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Host.Attach(this, component);
            Host.Awaken(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T found) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components)
            {
                if (c is T item) found.Add(item);
            }
            foreach (var child in t.children) Collect(child, found);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
        }

        /// <summary>
        /// Calls the named method, private ones too, on every script of this object.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour) Host.Call(c, methodName, value == null ? Array.Empty<object>() : new[] { value });
            }
        }

        /// <summary>
        /// The first active object of that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Host.objects)
            {
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }
    }

    /// <summary>
    /// A part of a game object.
    /// </summary>
    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    /// <summary>
    /// A component that can be turned on and off; OnEnable and OnDisable follow.
    /// </summary>
    public class Behaviour : Component
    {
        [SerializeField] private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is Collider collider) collider.epoch++;
                if (this is MonoBehaviour && awoken && gameObject.activeInHierarchy) Host.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    /// <summary>
    /// A script: messages by name, coroutines and invokes.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var routine = (IEnumerator)Host.Call(this, methodName, value == null ? Array.Empty<object>() : new[] { value });
            return routine == null ? null : Host.StartRoutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) => Host.StopRoutines(this, methodName);

        public void StopAllCoroutines() => Host.StopRoutines(this, null);

        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == this);

        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public bool IsInvoking() => Host.invokes.Exists(i => i.owner == this);
    }

    /// <summary>
    /// Position, scale and rotation in a hierarchy. World position adds the parents' positions
    /// and scales; a parent's rotation does not turn its children.
    /// </summary>
    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles { get; set; }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        /// <summary>
        /// Keeps the world position, as Unity does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            for (var t = newParent; t != null; t = t._parent)
            {
                if (t == this)
                {
                    Host.LogError($"'{name}' cannot become a child of itself");
                    return;
                }
            }
            var world = position;
            bool was = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            position = world;
            if (was != gameObject.activeInHierarchy) Host.ActiveChanged(gameObject, !was);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition);
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = _parent.lossyScale, offset = value - _parent.position, local = localPosition;
                // An axis scaled to zero cannot be placed; it keeps its local value.
                localPosition = new Vector3(scale.x != 0 ? offset.x / scale.x : local.x,
                    scale.y != 0 ? offset.y / scale.y : local.y, scale.z != 0 ? offset.z / scale.z : local.z);
            }
        }

        public Quaternion rotation
        {
            get
            {
                var euler = localEulerAngles;
                for (var t = _parent; t != null; t = t._parent) euler += t.localEulerAngles;
                return new Quaternion(euler);
            }
        }

        public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);

        public void Rotate(float x, float y, float z) => localEulerAngles = new Quaternion(localEulerAngles + new Vector3(x, y, z)).eulerAngles;
    }
}
