/*
 * Cycles a UIWidget's color on a coroutine, using the serialized _flicker colors if there are any
 * and the ColorManager's shared _flickerColors otherwise. _state records that cycling was
 * requested, so OnEnable can restart it after reactivation, because Unity stops coroutines when an
 * object is deactivated. StopColorCoroutine stops whichever coroutine is running and resets the
 * color to white.
 */
using UnityEngine;
using System.Collections;

namespace QuadaNex {
	public class ColorizeObjectNGUI : MonoBehaviour {

		[SerializeField] private	bool				_runOnStart;

		[SerializeField]			public	Color[]			_flicker;

		[SerializeField] private 	float				_delay = 0.2f;

		private UIWidget			_sprite;

		private bool				_state;

		void OnEnable () {
			if (_runOnStart || _state) {
				StartColorCoroutine ();
			}
		}

		public void StartColorCoroutine () {
			if (_flicker.Length > 0) {
				// Starting the coroutines by string name lets StopColorCoroutine stop them by the
				// same names.
				StartCoroutine ("SetColorFlicker");
			} else {
				StartCoroutine ("SetColor");
			}

			_state = true;
		}

		public void StopColorCoroutine () {
			StopCoroutine ("SetColorFlicker");
			StopCoroutine ("SetColor");

			_state = false;

			if (_sprite == null) {
				_sprite = GetComponent<UIWidget>();
			}
			_sprite.color = Color.white;
		}

		IEnumerator SetColor () {
			if (_sprite == null) {
				_sprite = GetComponent<UIWidget>();
			}

			int counter = 0;
			int counterMax = MonoSingleton<ColorManager>.Instance._flickerColors.Length;

			while (true) {
				_sprite.color = MonoSingleton<ColorManager>.Instance._flickerColors[counter];

				counter++;
				// Wraps the index, so with three colors the sequence is 0, 1, 2, 0 and so on.
				if (counter >= counterMax) {
					counter = 0;
				}

				yield return new WaitForSeconds (_delay);
			}
		}

		IEnumerator SetColorFlicker () {
			if (_sprite == null) {
				_sprite = GetComponent<UIWidget>();
			}

			int counter = 0;
			int counterMax = _flicker.Length;

			while (true) {
				_sprite.color = _flicker[counter];

				counter++;
				if (counter >= counterMax) {
					counter = 0;
				}

				yield return new WaitForSeconds (_delay);
			}
		}
	}
}
