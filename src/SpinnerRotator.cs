/*
 * Animates a spinner button. Every _delay seconds it swaps the parent sprite between two colors,
 * lights the next diamond sprite while clearing the previous one, and shows a random price. Start
 * reads the parent UISprite before RunRotator clears all diamonds and starts the loop by name.
 */
using System.Collections;
using UnityEngine;
using Sirenix.OdinInspector;

namespace QuadaNex {
	public class SpinnerRotator : MonoBehaviour {

		[InfoBox ("Лейбл стоимости")]
		[SerializeField]	UILabel				_priceLabel;

		[InfoBox ("Список спрайтов подложек под кристалликами")]
		[SerializeField]	UISprite[]			_diamondSprites;

		[InfoBox ("Запускать при старте")]
		[SerializeField]	bool				_runOnStart = true;

		[InfoBox ("Время смены цвета")]
		[SerializeField]	float 				_delay = 1.0f;
		WaitForSeconds		_delayerWaitForSeconds;

		UISprite			_buttonBodySprite;
		[SerializeField]	Color[]				_buttonColor;

		void Start () {
			_buttonBodySprite = transform.parent.GetComponent<UISprite>();

			if (_runOnStart) {
				RunRotator ();
			}
		}

		public void RunRotator () {
			_delayerWaitForSeconds = new WaitForSeconds (_delay);

			foreach (UISprite sprite in _diamondSprites) {
				sprite.color = Color.clear;
			}

			StartCoroutine ("Rotator");
		}

		IEnumerator Rotator () {
			int counter = 0;
			// countDiamonds is the last index. With four diamonds the counter runs 0 to 3, and at
			// 0 the one cleared is index 3.
			int countDiamonds = _diamondSprites.Length - 1;

			bool flickerButton = false;

			while (true) {
				yield return _delayerWaitForSeconds;

				// Alternates between _buttonColor entries 0 and 1, so the array needs at least two
				// colors.
				_buttonBodySprite.color = _buttonColor[(flickerButton) ? 1 : 0];
				flickerButton = !flickerButton;

				_diamondSprites[(counter - 1 < 0) ? countDiamonds : counter - 1].color = Color.clear;
				_diamondSprites[counter].color = Color.white;

				// Integer Random.Range excludes its upper bound, so the price shown is 30 through
				// 98.
				_priceLabel.text = Random.Range (30, 99).ToString ();

				counter++;

				if (counter > countDiamonds) {
					counter = 0;
				}
			}
		}
	}
}
