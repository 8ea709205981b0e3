using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// The shared colours: the flicker cycle and the interface greys.
    /// </summary>
    public class ColorManager : MonoSingleton<ColorManager>
    {
        public enum GUIColors
        {
            Preambula_grey,
            Dark_grey
        }

        public Color[] _flickerColors;

        /// <summary>
        /// Indexed by GUIColors.
        /// </summary>
        public Color[] _guiColors;
    }
}
