using System.Collections.Generic;
using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// An element handed out by a pool, with its script (the first on its root).
    /// </summary>
    public class PoolElement
    {
        public Transform _transform;
        public MonoBehaviour _script;
    }

    /// <summary>
    /// Instances of one prefab. A freed element goes inactive, off the play field, until
    /// GetElement hands it out again; only this pool's own elements are taken back.
    /// </summary>
    public class Pool
    {
        private readonly Transform _prefab;
        private readonly Transform _parent;
        private readonly Dictionary<Transform, PoolElement> _elements = new Dictionary<Transform, PoolElement>();
        private readonly List<PoolElement> _free = new List<PoolElement>();

        public Pool(Transform prefab, Transform parent)
        {
            _prefab = prefab;
            _parent = parent;
        }

        public PoolElement GetElement()
        {
            if (_free.Count > 0)
            {
                var reused = _free[_free.Count - 1];
                _free.RemoveAt(_free.Count - 1);
                reused._transform.gameObject.SetActive(true);
                return reused;
            }

            var instance = Object.Instantiate(_prefab);
            instance.parent = _parent;
            var element = new PoolElement { _transform = instance, _script = instance.GetComponent<MonoBehaviour>() };
            _elements.Add(instance, element);
            return element;
        }

        /// <summary>
        /// backToPool puts the element under the pool's own parent again; freeing an element that
        /// is already free does nothing.
        /// </summary>
        public void FreeElement(Transform element, bool backToPool = false)
        {
            if (!_elements.TryGetValue(element, out var freed) || _free.Contains(freed))
            {
                return;
            }

            element.gameObject.SetActive(false);
            if (backToPool)
            {
                element.parent = _parent;
            }
            _free.Add(freed);
        }
    }
}
