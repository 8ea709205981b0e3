/*
 * Toggles a UIWidget's alpha between 0 and 1 on a repeating invoke every _delay seconds,
 * optionally ended by a timed coroutine. StopBlink cancels the invoke and leaves the widget fully
 * visible.
 */
using UnityEngine;
using System.Collections;

public class BlinkSprite : MonoBehaviour {

	[SerializeField] private bool			runOnStart;

	[SerializeField] private float			_delay = 0.1f;

	UIWidget		_cachedRenderer;

	void Awake () {
		_cachedRenderer = GetComponent<UIWidget>();

		if (runOnStart) {
			StartBlink ();
		}
	}

	void OnEnable () {
		_cachedRenderer = GetComponent<UIWidget>();

		if (runOnStart) {
			StartBlink ();
		}
	}

	public void StartBlink () {
		StartBlink (0f);
	}

	public void StartBlink (float delay) {
		// IsInvoking() with no arguments checks for any pending invoke on this behaviour. A second
		// call while blinking, such as Awake and then OnEnable both firing with runOnStart,
		// therefore does nothing.
		if (!IsInvoking ()) {
			InvokeRepeating("BlinkMethod", 0f, _delay);

			if (delay > 0f) {
				StartCoroutine (StopedBlink (delay));
			}
		}
	}

	public void StopBlink () {
		CancelInvoke ();
		if (_cachedRenderer == null) {
			_cachedRenderer = GetComponent<UIWidget>();
		}
		_cachedRenderer.alpha = 1;
	}

	void BlinkMethod () {
		_cachedRenderer.alpha = (_cachedRenderer.alpha > 0) ? 0 : 1;
	}

	IEnumerator StopedBlink (float delay) {
		yield return new WaitForSeconds (delay);

		StopBlink ();
	}
}
