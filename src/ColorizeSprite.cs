/*
 * Cycles this object's renderer colour through ColorManager's flicker colours on a coroutine, one
 * colour per delay, until StopColorize sets it to white.
 */
using System.Collections;
using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// Cycles the model's colour through ColorManager's flicker colours, as ColorizeObjectNGUI
    /// does for sprites; StopColorize makes it white again.
    /// </summary>
    public class ColorizeSprite : MonoBehaviour
    {
        [SerializeField] private float _delay = 0.2f;

        public void StartColorize()
        {
            // Stopping first keeps a repeated start from running two cycles at once.
            StopCoroutine("SetColor");
            StartCoroutine("SetColor");
        }

        public void StopColorize()
        {
            StopCoroutine("SetColor");
            GetComponent<Renderer>().material.color = Color.white;
        }

        private IEnumerator SetColor()
        {
            var material = GetComponent<Renderer>().material;
            var colors = MonoSingleton<ColorManager>.Instance._flickerColors;
            int counter = 0;

            while (true)
            {
                material.color = colors[counter];
                // With three colours the index goes 0, 1, 2, 0, so the cycle repeats.
                counter = (counter + 1) % colors.Length;

                yield return new WaitForSeconds(_delay);
            }
        }
    }
}
