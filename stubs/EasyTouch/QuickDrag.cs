// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): QuickDrag moves its object sideways as the
// finger moves. There is no touch screen: the start feeds the finger (Drag, Release).
using System;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class QuickDrag : MonoBehaviour
    {
        private bool _touching;
        private bool _dragging;

        /// <summary>
        /// Told when a finger starts dragging the object.
        /// </summary>
        public event Action onDragStart;

        /// <summary>
        /// The finger on the object moves by dx; a new touch starts the drag first.
        /// </summary>
        public void Drag(float dx)
        {
            if (!_touching)
            {
                _touching = _dragging = true;
                onDragStart?.Invoke();
            }
            if (_dragging) transform.position += new Vector3(dx, 0f, 0f);
        }

        /// <summary>
        /// The finger leaves the screen.
        /// </summary>
        public void Release() => _touching = _dragging = false;

        /// <summary>
        /// Ends the drag under way; the object stays until the next touch.
        /// </summary>
        public void StopDrag() => _dragging = false;
    }
}
