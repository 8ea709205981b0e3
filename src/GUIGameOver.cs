/*
 * Chooses which large buttons fill the three game-over slots, and when an interstitial or promo
 * square is shown. It uses period/counter pairs that advance once per GameOver call. A button is
 * shown by reparenting its Transform under a slot; the slot's previous first child moves to a
 * reserve parent. Start must run before GameOver, because it caches the controller singletons and
 * seeds counters from saved data. The public Replace methods swap a slot's button while the screen
 * is open, for example after a reward.
 */
using UnityEngine;
using System.Collections;
using Sirenix.OdinInspector;

#pragma warning disable 618

namespace QuadaNex {

	public class GUIGameOver : MonoSingleton<GUIGameOver> {

        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [InfoBox("Слоты для больших кнопок")]
        [SerializeField]	private Transform[]		_bbSlots;
        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [InfoBox("Парент для кнопок которые не на экране")]
        [SerializeField]	private Transform       _bbReserveParent;

        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [InfoBox("Большие кнопки")]
        [SerializeField]	private Transform		_bbVideoReward;
        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [SerializeField]	private Transform		_bbSpinnerFree;
        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [SerializeField]	private Transform		_bbSpinnerVideo;
        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [SerializeField]	private Transform		_bbPresent;
        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [SerializeField]	private Transform		_bbPresentVideo;
        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [SerializeField]	private Transform		_bbRateGame;
        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [SerializeField]	private Transform		_bbShareRecord;
        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [SerializeField]	private Transform		_bbShareEarn;
        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [SerializeField]	private Transform		_bbNewSkinCounter;
        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [SerializeField]	private Transform		_bbNewSkin;
        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [SerializeField]	private Transform		_bbOtherGames0;
        [FoldoutGroup("Трансформы, геймобжекты, префабы")]
        [SerializeField]	private Transform		_bbOtherGames1;

        [FoldoutGroup("Настройки геймовера")]
        [InfoBox("Частота появления межстранички")]
        [SerializeField]	private int				_interstitialPeriod = 4;
        [FoldoutGroup("Настройки геймовера")]
        [SerializeField]	private int				_interstitialCounter;
        [FoldoutGroup("Настройки геймовера")]
        [InfoBox("Частота появления подарка")]
        [SerializeField]    private int				_giftPeriod = 5;
        private             int                     _giftCounter;
        
		[FoldoutGroup("Настройки геймовера")]
		[InfoBox ("Частота появления промо")]
		[SerializeField]	private int				_promoPeriod = 3;
		private             int                     _promoCounter;

		[FoldoutGroup("Настройки геймовера")]
		[InfoBox ("Частота появления шаринга")]
		[SerializeField]	private int				_sharePeriod = 10;
		[FoldoutGroup("Настройки геймовера")]
		[SerializeField]	private int				_shareCounter;
		[FoldoutGroup("Настройки геймовера")]
		[InfoBox ("Частота появления шаринга за вознаграждение внутри простого шаринга")]
		[SerializeField]	private int				_shareRewardPeriod = 3;
		[FoldoutGroup("Настройки геймовера")]
		[SerializeField]	private int				_shareRewardCounter;
		[FoldoutGroup("Настройки геймовера")]
		[InfoBox ("Частота появления наших игр")]
		[SerializeField]	private int				_otherGamesPeriod = 3;

		private int			_otherGamesCounter;
		private int			_currentOtherGames;

		private GameController _gameController;
		private GUIController _guiController;
		private GUIAnimator	_guiAnimator;

		private bool				_videoRewardType;

		private bool				_firstRun;
		public  bool				NewSkinAvailable { get; set; }

		private bool				_spinnerIsUse;

		private Transform			_oldButtonInSlot;

		private bool                _hideKetchappSquare;

		private bool				_slot0IsEmpty;
		private bool				_slot1IsEmpty;
		private bool				_slot2IsEmpty;

		void Start () {
			_gameController = MonoSingleton<GameController>.Instance;
			_guiController = MonoSingleton<GUIController>.Instance;
			_guiAnimator = MonoSingleton<GUIAnimator>.Instance;

			// Saved flags are stored as ints, where 1 means true.
			_spinnerIsUse	= SavingData.GetData ("SpinnerIsUse") == 1;

			_firstRun = SavingData.GetData ("FirstRun") == 1;
			// First-run seeding makes the present and the share offer both come due on the second
			// game over. The gift counter goes 2 → 1 → 0. The share counter goes 8 → 9 → 10 with a
			// period of 10, and the reward counter then reaches 4, which is at least its period of
			// 3.
			if (_firstRun) {
				_giftCounter = 2;

				_shareCounter = _sharePeriod - 2;
				_shareRewardCounter = _shareRewardPeriod;
			}

			// Starting at 1 means the first CheckInterstitial call counts down to 0 and shows an
			// interstitial on the very first game over.
			_interstitialCounter = 1;
		}
			
		public void GameOver () {
			_hideKetchappSquare = false;
			// CheckInterstitial is always evaluated first, so its counter advances on every call.
			// The rate prompt is considered only when no interstitial was scheduled this time.
			if (!CheckInterstitial () && MonoSingleton<RateApp>.Instance.CheckRateApp ()) {
				MonoSingleton<RateApp>.Instance.ShowMenu ();
				_hideKetchappSquare = true;
			}

			// The empty flags are reset on each call; later they decide whether the rate-game
			// button may fill slot 1.
			_slot0IsEmpty = false;
			_slot1IsEmpty = false;
			_slot2IsEmpty = false;

			// Slot 0 priority is the new-skin button first. Otherwise, once every _sharePeriod
			// calls, the share-earn button appears if the reward period has been reached,
			// OpenAllSkins() returns false and there is no record. In every other case the slot is
			// freed.
			if (MonoSingleton<MainSkinManager>.Instance.CheckNewSkinAvailable (false)) {
				NewSkinAvailable = true;

				PlaceButtonOnSlot (_bbSlots [0], _bbNewSkin);

			} else {
				NewSkinAvailable = false;

				_shareCounter++;

				if (_shareCounter >= _sharePeriod) {
					_shareCounter = 0;
					_shareRewardCounter++;
					if (!MonoSingleton<MainSkinManager>.Instance.GetCurrentSkinManager ().OpenAllSkins () && _shareRewardCounter >= _shareRewardPeriod && !_guiController.IsRecord) {
						_shareRewardCounter = 0;
						PlaceButtonOnSlot (_bbSlots [0], _bbShareEarn);

					} else {
						FreeSlot (0);

						_slot0IsEmpty = true;
					}

				} else {
					FreeSlot (0);

					_slot0IsEmpty = true;
				}
			}

			// Video reward
			if (!_videoRewardType) {
				PlaceButtonOnSlot(_bbSlots[2], _bbVideoReward);
			} else {
				FreeSlot (2);

				_slot2IsEmpty = true;
			}
			_videoRewardType = !_videoRewardType;

			// Present
			_giftCounter--;

			if (_giftCounter <= 0) {
				_giftCounter = _giftPeriod;

				// Saving FirstRun as 0 once the first present appears makes later launches skip
				// the seeding in Start.
				if (_firstRun) {
					_firstRun = false;
					SavingData.SetData ("FirstRun", (_firstRun) ? 1 : 0);
				}

				PlaceButtonOnSlot (_bbSlots [1], _bbPresent);

			} else {
				// Other games / Rate game
				_otherGamesCounter++;

				if (_otherGamesCounter >= _otherGamesPeriod) {
					_otherGamesCounter = 0;

					_hideKetchappSquare = true;

					PlaceButtonOnSlot (_bbSlots [1], _bbOtherGames0);

				} else {
					if (!_slot0IsEmpty && !_slot2IsEmpty) {
						PlaceButtonOnSlot (_bbSlots [1], _bbRateGame);

					} else {
						FreeSlot (1);
					}

					_slot1IsEmpty = true;
				}
			}

			// Ketchapp promo
			_promoCounter++;
			// When the promo is blocked, the counter keeps growing, so it fires on the next
			// unblocked call. For example, with a period of 3, a blocked count of 3 becomes 4 and
			// then shows. Showing it also frees slot 0.
			if (_promoCounter >= _promoPeriod && !_hideKetchappSquare) {
				_promoCounter = 0;

				FreeSlot (0);

				_slot0IsEmpty = true;

				StartCoroutine (ShowKetchappPromo ());
			}
		}

		/// <summary>
		/// Counts down and, on reaching zero or below, schedules an interstitial, reloads the
		/// period and returns true. With a period of 4 after the initial value of 1, interstitials
		/// fall on game overs 1, 5, 9 and so on.
		/// </summary>
		public bool CheckInterstitial () {
			_interstitialCounter--;
			if (_interstitialCounter <= 0) {
				StartCoroutine (ShowInterstetial ());

				_interstitialCounter = _interstitialPeriod;

				return true;
			}

			return false;
		}

		IEnumerator ShowInterstetial () {
			// Waits 0.3 s before asking for the ad; any exception from the ad call is discarded.
			yield return new WaitForSeconds (0.3f);

			try {
				MonoSingleton<AdsController>.Instance.ShowInterstitial ();
			} catch (System.Exception) {
			}
		}

		IEnumerator ShowKetchappPromo () {
			yield return new WaitForSeconds (0.8f);

			MonoSingleton<AdsController>.Instance.KetchappSquareShow ();
		}

		public void ResetInterstetialCounter () {
			// Normally this restarts the full period. With a period of 1 it decrements instead,
			// for example from 1 to 0, so the next check still falls to zero or below and shows.
			_interstitialCounter = (_interstitialPeriod == 1) ? _interstitialCounter - 1 : _interstitialPeriod;
		}

		public void ReplaceNewSkinButton () {
			// A reward that makes a skin affordable gives slot 0 to the new skin, as GameOver does.
			if (MonoSingleton<MainSkinManager>.Instance.CheckNewSkinAvailable (false)) {
				NewSkinAvailable = true;

				PlaceButtonOnSlot (_bbSlots [0], _bbNewSkin);
			}
		}

		public void ReplacePresentButtons () {
			PlaceButtonOnSlot (_bbSlots[1], _bbPresentVideo);
		}

		public void ReplaceSpinnerButtons () {
			PlaceButtonOnSlot (_bbSlots[2], _bbSpinnerVideo);

			_spinnerIsUse = true;
		}

		/// <summary>
		/// Setting Transform.parent keeps the world position, so local position and scale are reset
		/// afterwards. Only the slot's first child is moved to the reserve. A button already
		/// sitting in another slot simply leaves it.
		/// </summary>
		void PlaceButtonOnSlot (Transform slot, Transform button) {
			if (slot.childCount > 0) {
				_oldButtonInSlot = slot.GetChild (0);
	            _oldButtonInSlot.parent = _bbReserveParent;
	            _oldButtonInSlot.localPosition = Vector3.zero;
	        }

			button.parent = slot;
			button.localScale = Vector3.one;
	        button.localPosition = Vector3.zero;
		}

		/// <summary>
		/// numberSlot must be a valid index into _bbSlots; an empty slot is left as it is.
		/// </summary>
		public void FreeSlot (int numberSlot) {
			if (_bbSlots[numberSlot].childCount > 0) {
				_oldButtonInSlot = _bbSlots[numberSlot].GetChild (0);
	            _oldButtonInSlot.parent = _bbReserveParent;
	            _oldButtonInSlot.localPosition = Vector3.zero;
	        }
		}

		void SwitchSound () {
			MonoSingleton<SoundController>.Instance.SoundEnabled = true;
		}

		public void OnLoadGame () {
			// A value of -1 makes the next CheckInterstitial fall to -2 and show an interstitial
			// on the next game over.
			_interstitialCounter = -1;
		}
	}
}
