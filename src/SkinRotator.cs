/*
 * Creates one hidden copy of each saved common skin texture under this transform at 0.45 scale. It
 * then loops, showing one copy at a time: hide the previous copy, wait 0.2 s, show the next, wait
 * 0.56 s.
 */
using System.Collections;
using UnityEngine;

namespace QuadaNex {
	public class SkinRotator : MonoBehaviour {

		float		_delay1 = 0.2f;
		float		_delay2 = 0.56f;

		WaitForSeconds	_wfs1, _wfs2;

		int _totalSkins;
		GameObject[] _skins;
		[SerializeField] SkinManagerNGUI _skinManager;

		void Start () {
			_totalSkins = SavingData.GetData ("TotalCommonSkins");

			_skins = new GameObject[_totalSkins];
			for (int i = 0; i < _totalSkins; i++) {
				Transform skin = Instantiate (_skinManager.GetSkinTexture (i));
				skin.parent = transform;
				skin.localScale = new Vector3 (0.45f, 0.45f, 0.45f);
				skin.localPosition = Vector3.zero;

				skin.gameObject.SetActive (false);

				_skins[i] = skin.gameObject;
			}

			StartCoroutine (ScinRotatorCoroutine ());
		}

		IEnumerator ScinRotatorCoroutine () {
			// The wait objects are created once and yielded on every pass of the loop.
			_wfs1 = new WaitForSeconds (_delay1);
			_wfs2 = new WaitForSeconds (_delay2);

			int counter = 0;
			// oldCounter starts at the last index, so the first pass hides an already hidden copy.
			// With three skins the copies show as 0, 1, 2, 0. At least one saved skin is needed
			// for these indices to exist.
			int oldCounter = _totalSkins - 1;

			while (true) {
				_skins[oldCounter].SetActive (false);

				yield return _wfs1;

				_skins[counter].SetActive (true);

				oldCounter = counter;

				counter++;
				if (counter >= _totalSkins) {
					oldCounter = _totalSkins -1;
					counter = 0;
				}

				yield return _wfs2;
			}
		}
	}
}
