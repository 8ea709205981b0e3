/*
 * Counts calls down toward a rating prompt and drives a five-star rating widget. Shortly after
 * startup the countdown is loaded from saved data under "RateGames". Each CheckRateApp call lowers
 * and saves it, returning true at zero and restarting it at the repeat interval. Star clicks
 * recolor the toggles up to the chosen star. The submit, not-now and cancel handlers each save a
 * different countdown, so the next prompt comes later or sooner.
 */
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;

namespace QuadaNex
{
	public class RateApp : MonoSingleton<RateApp>
	{
		[FoldoutGroup("Оценка игры")]
		[LabelText("Виджет перед оценкой")]
		[SuffixLabel("_beforeRateWidget", true),SerializeField] private UIWidget _beforeRateWidget;

		[FoldoutGroup("Оценка игры")]
		[LabelText("Виджет после оценки")]
		[SuffixLabel("_afterRateWidget", true), SerializeField] private UIWidget _afterRateWidget;

		[FoldoutGroup("Оценка игры")]
		[LabelText("Цвет выключенного чекбокса")]
		[SuffixLabel("_normalColor", true), SerializeField] private Color _normalColor;

		[FoldoutGroup("Оценка игры")]
		[LabelText("Цвет включеного чекбокса")]
		[SuffixLabel("_rateColor", true), SerializeField] private Color _rateColor;

		[FoldoutGroup("Оценка игры")]
		[LabelText("Список чекбоксов")]
		[SerializeField] private UIToggle[] _starToggles;
		/// <summary>
		/// Sprite for each star toggle, filled in Start; index i refers to the same star in both
		/// arrays.
		/// </summary>
		private UISprite[] _spriteToggles;

		[FoldoutGroup("Оценка игры")]
		[LabelText("Сбросить счётчик рейтинга")]
		[SuffixLabel("_resetRate", true), SerializeField] private bool _resetRate = false;
		
		[FoldoutGroup("Оценка игры")]
		[LabelText("Текущий запуск")]
		[SuffixLabel("_currentRun", true), SerializeField] private int _currentRun;

		[FoldoutGroup("Оценка игры")]
		[LabelText("Первый вызов рейтинга")]
		[SuffixLabel("_firstRate", true), SerializeField] private int _firstRate = 10;

		[FoldoutGroup("Оценка игры")]
		[LabelText("Счётчик вызова рейтинга")]
		[SuffixLabel("_rateTimer", true), SerializeField] private int _rateTimer = 60;

		[FoldoutGroup("Оценка игры")]
		[LabelText("Счётчик после положительной оценки")]
		[SuffixLabel("_rateSubbmit", true), SerializeField] private int _rateSubbmit = 200;

		[FoldoutGroup("Оценка игры")]
		[LabelText("Счётчик после отказа оценки")]
		[SuffixLabel("_rateNo", true), SerializeField] private int _rateNo = 130;

		[FoldoutGroup("Оценка игры")]
		[LabelText("Счётчик при отложеной оценке")]
		[SuffixLabel("_rateNotNow", true), SerializeField] private int _rateNotNow = 25;

		/// <summary>
		/// Star number parsed from the clicked toggle's name.
		/// </summary>
		private int _rate;
		private bool _rateIsOpen;

		/// <summary>
		/// Set once the saved countdown is loaded; SetStars ignores clicks until then.
		/// </summary>
		private bool _isInitialize;

		private void Start()
		{
			_spriteToggles = System.Array.ConvertAll(_starToggles, star => star.GetComponent<UISprite>());
			StartCoroutine(Posinitialize());
		}

		private IEnumerator Posinitialize()
		{
			// Two 0.1 s waits delay loading the countdown by about 0.2 s after Start.
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);

			// With no saved value, the countdown starts at _firstRate, so with defaults the first
			// prompt comes on the tenth check.
			_currentRun = SavingData.GetData("RateGames", _firstRate);
			_isInitialize = true;
        }

		public bool CheckRateApp()
		{
			try
			{
				// Example: _currentRun 1 becomes 0, so _rateTimer (60) is saved and true is
				// returned; from 5 it becomes 4, which is saved, and false is returned.
				_currentRun--;

				if (_currentRun <= 0)
				{
					SavingData.SetData("RateGames", _rateTimer);
					_currentRun = _rateTimer;

					return true;
				}

				SavingData.SetData("RateGames", _currentRun);

				return false;
			}
			catch (System.Exception)
			{
				// Any exception, for instance from saving, is treated as "do not prompt".
				return false;
			}
		}

		public void SetStars()
		{
			if (!_isInitialize) return;

			// Takes the first character of the toggle's name, so a toggle named "3..." gives 3 and
			// lights stars 0 to 2; a non-digit first character throws here.
			_rate = int.Parse(UIToggle.current.name.Substring(0, 1));
			// Assumes exactly five entries in both star arrays.
			for (var i = 0; i < 5; i++)
			{
				if (i <= _rate - 1)
				{
					_starToggles[i].Set(true);
					_spriteToggles[i].color = _rateColor;
				}
				else
				{
					_starToggles[i].Set(false);
					_spriteToggles[i].color = _normalColor;
				}
			}

			if (!_rateIsOpen) return;

			// With the menu open, a rating of 1 or 2 runs OnCancel after 2 seconds, while 3 to 5
			// swaps the before-rating widget for the after-rating one.
			if (_rate < 3)
			{
				Invoke("OnCancel", 2f);
			}
			else
			{
				_beforeRateWidget.alpha = 0;
				_afterRateWidget.alpha = 1;
			}

			_rateIsOpen = false;
		}

		public void ShowMenu()
		{
			// Opening the menu goes straight to the store rating, the same as a submit.
			OnSubbmitRate();
		}

		public void HideMenu()
		{
			_rateIsOpen = false;
		}

		public void OnSubbmitRate()
		{
			NativeAndroid.Instance.RateApp();
			// A submit saves the longest default wait (200) before the next prompt.
			SavingData.SetData("RateGames", _rateSubbmit);

			_currentRun = _rateSubbmit;
			HideMenu();

			return;
		}

		public void OnNotNow()
		{
			// Deferring saves a short wait (25 by default) so the prompt returns soon.
			SavingData.SetData("RateGames", _rateNotNow);

			_currentRun = _rateNotNow;
			HideMenu();
		}

		public void OnCancel()
		{
			// Declining saves a medium wait (130 by default).
			SavingData.SetData("RateGames", _rateNo);

			_currentRun = _rateNo;
			HideMenu();
		}

		private void SwitchSound()
		{
			// Turns sound back on.
			SoundController.Instance.SoundEnabled = true;
		}
	}
}
