/*
 * Remembers a coin's local position on Start and restores it on Spawn. On Despawn it parks the
 * coin far away, at 1000 on every axis, instead of deactivating it.
 */
using UnityEngine;

namespace QuadaNex
{
    public class Coin : MonoBehaviour
    {
        private Transform _transform;
        private Vector3 _initialPosition;

        void Start()
        {
            _transform = transform;
            _initialPosition = _transform.localPosition;
        }

        public void Spawn()
        {
            _transform.localPosition = _initialPosition;
        }

        public void Despawn()
        {
            _transform.localPosition = new Vector3(1000, 1000, 1000);
        }
    }
}
