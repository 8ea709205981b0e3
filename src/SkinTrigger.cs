/*
 * Forwards trigger enters and exits of colliders tagged "Skin" to the skin manager, which centers
 * or unselects that object.
 */
using UnityEngine;

namespace QuadaNex {
	public class SkinTrigger : MonoBehaviour {

		[SerializeField] SkinManagerNGUI	_skinManager;

		void OnTriggerEnter (Collider collider) {
			if (collider.CompareTag("Skin")) {
				_skinManager.ManualCenterOnChildSkin(collider.gameObject);
			}
		}

		void OnTriggerExit (Collider collider) {
			if (collider.CompareTag("Skin")) {
				_skinManager.ManualUnselectSkin(collider.gameObject);
			}
		}
	}
}
