/*
 * On screens with a height-to-width ratio below 2.16 (1920/1080 ≈ 1.78, for example), moves each
 * listed transform to its stored local position. Taller screens keep the scene layout.
 */
using UnityEngine;

namespace QuadaNex {
	public class GUIResolutionCorrector : MonoBehaviour {
	
		[SerializeField] GUIElement[]	_guiElements;

		void Start () {
			float screenYDevice = Screen.height;
			float screenXDevice = Screen.width;

			if ((screenYDevice / screenXDevice) < 2.16f) {
				foreach (GUIElement element in _guiElements) {
					element._element.localPosition = element._position;
				}
			}
		}

		[System.Serializable]
		public class GUIElement {
			public Transform	_element;
			public Vector3		_position;
		}
	}
}
