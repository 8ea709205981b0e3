/*
 * Vibrates the device on click only when this behaviour is enabled, any attached UIButton is
 * enabled, and the game's haptic flag is set.
 */
using UnityEngine;

namespace QuadaNex {
	public class ButtonHaptic : MonoBehaviour {

		bool canPlay {
			get {
				if (!enabled) {
					return false;
				}
			
				UIButton btn = GetComponent<UIButton>();
				return (btn == null || btn.isEnabled);
			}
		}

		void OnClick () {
			if (canPlay && GameController._hapticIsEnabled) {
				Handheld.Vibrate ();
			}
		}
	}
}
