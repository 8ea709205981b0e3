/*
 * Holds a loading panel with sound muted. After a delay it restores the saved sound setting, plays
 * the "MenuOpen" tween group, reloads banners unless no-ads was purchased, and deactivates itself.
 * With no-ads the wait is 0.2 s; otherwise the panel is made visible and _loaderDuration is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuadaNex {
	public class Preloader : MonoBehaviour {
	
		[SerializeField] private 	bool			_useNewKetchapp;
		[SerializeField] private	float			_loaderDuration = 5f;

		bool					soundEnabled;
		private bool 			_hidePreloader;

		void Start () {
			soundEnabled = MonoSingleton<SoundController>.Instance.SoundEnabled;
			MonoSingleton<SoundController>.Instance.SoundEnabled = false;

			if (IAPController.NoAdsPurchased) {
				StartCoroutine (HidePreloader (0.2f));
			} else {
				GetComponent<UIPanel> ().alpha = 1;

				if (_useNewKetchapp) {
					// Calling the response handler directly also reloads banners before the delay
					// starts.
					OnKetchappResponse ("");
				} else {
					StartCoroutine (HidePreloader (_loaderDuration));
				}
			}
		}

		public void OnKetchappResponse (string data) {
			MonoSingleton<AdsController>.Instance.ReloadBanners ();

			StartCoroutine (HidePreloader (_loaderDuration));
		}

		IEnumerator HidePreloader (float delay) {
			yield return new WaitForSeconds (delay);

			// HidePreloader can be started more than once, from Start and from OnKetchappResponse.
			// The flag lets only the first one to finish act.
			if (_hidePreloader) {
				yield break;
			}
			_hidePreloader = true;

			MonoSingleton<SoundController>.Instance.SoundEnabled = soundEnabled;

			MonoSingleton<GUIAnimator>.Instance.PlayTweenersGroup ("MenuOpen", 0f);

			if (!IAPController.NoAdsPurchased) {
				MonoSingleton<AdsController>.Instance.ReloadBanners ();
			}
		
			gameObject.SetActive (false);
		}

		void OnEnable () {
			// If the object is reactivated after it has finished, it hides itself again.
			if (_hidePreloader) {
				gameObject.SetActive (false);
			}
		}

		public static bool InternetStatus () {
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				return false;
			} else {
				return true;
			}
		}
	}
}
