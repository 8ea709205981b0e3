using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// The scene's one component of type T. Init runs once, when it wakes or when Instance
    /// first finds it, whichever comes first.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;
        private bool _initialized;

        public static T Instance
        {
            get
            {
                // A destroyed instance compares equal to null, so after a scene reload the new
                // scene's component is found.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance != null) _instance.InitOnce();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            if (_instance == null) _instance = (T)this;
            if (_instance == this) InitOnce();
        }

        private void InitOnce()
        {
            if (_initialized) return;
            _initialized = true;
            Init();
        }

        public virtual void Init()
        {
        }
    }
}
