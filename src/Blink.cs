using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// Hides and shows the model's renderer every period until StopBlink, which leaves it shown.
    /// </summary>
    public class Blink : MonoBehaviour
    {
        private Renderer _renderer;

        public void StartBlink(float period)
        {
            _renderer = GetComponent<Renderer>();
            CancelInvoke("SwitchRenderer");
            InvokeRepeating("SwitchRenderer", period, period);
        }

        public void StopBlink()
        {
            CancelInvoke("SwitchRenderer");
            if (_renderer != null)
            {
                _renderer.enabled = true;
            }
        }

        private void SwitchRenderer()
        {
            _renderer.enabled = !_renderer.enabled;
        }
    }
}
