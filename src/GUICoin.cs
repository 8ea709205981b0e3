/*
 * Animates one pooled interface coin. Spawn reparents it and flies it from its new parent's origin
 * to an end position. Collect reparents it to a target and flies it to that target's origin.
 * Despawn returns it to the GUICoin pool shortly after.
 */
using UnityEngine;

namespace QuadaNex
{
    public class GUICoin : MonoBehaviour
    {
        private Transform _transform;
        private TweenPosition _tweenPosition;

        public Vector3 GetPosition { get { return _transform.localPosition; } }
        public bool IsCollect { get; set; }

        private void Start()
        {
            Initialize();
        }

        private void Initialize()
        {
            _transform = transform;
            _tweenPosition = _transform.GetComponent<TweenPosition>();
        }

        public void Spawn(Transform parent, Vector2 endPosition, float duration, AnimationCurve curve)
        {
            // If Spawn comes before Start, the cached references are filled here.
            if (_transform == null)
            {
                Initialize();
            }

            IsCollect = false;
            _transform.parent = parent;
            // The sprite is told about its new parent after the reparent.
            _transform.GetComponent<UISprite>().ParentHasChanged();
            _transform.localScale = Vector3.one;
            _tweenPosition.from = Vector3.zero;
            // Both ends of the flight use z -100, so the flight stays at one depth.
            _tweenPosition.from.z = -100;
            _tweenPosition.to = endPosition;
            _tweenPosition.to.z = -100;
            _tweenPosition.animationCurve = curve;
            _tweenPosition.duration = duration;
            _tweenPosition.ResetToBeginning();
            _tweenPosition.PlayForward();
        }

        public void Collect(Transform parentEndPosition, float duration, AnimationCurve curve)
        {
            // Reparenting keeps the world position. localPosition is therefore measured from the
            // target, and the flight starts where the coin is shown.
            _transform.parent = parentEndPosition;

            IsCollect = true;
            _tweenPosition.from = _transform.localPosition;
            _tweenPosition.to = Vector3.zero;
            _tweenPosition.to.z = -100;
            _tweenPosition.animationCurve = curve;
            _tweenPosition.duration = duration;
            _tweenPosition.ResetToBeginning();
            _tweenPosition.PlayForward();

            // Despawn runs 0.05 seconds after the tween's duration, once the flight has ended.
            Invoke("Despawn", duration + 0.05f);
        }

        public void Despawn()
        {
            PoolCollection.GetPool(EPools.GUICoin).FreeElement(_transform, true);
        }
    }
}
