/*
 * Gives a shrinking crystal reward for watching a video from the shop or game-over screen.
 * ShowVideoReward checks that an ad is ready, remembers the game state and the pressed button, and
 * shows the ad. AfterShowVideo then plays either the reward sequence or a no-result notice. The
 * reward flies crystals from the button, lowers and saves the next reward, and after landing
 * restores the state and relabels the prices.
 */
using UnityEngine;
using System.Collections;
using Sirenix.OdinInspector;

namespace QuadaNex {
	public class VideoReward : MonoSingleton<VideoReward> {
		[InfoBox("Трансформ кнопки которая была нажата")]
		[SerializeField] Transform _buttonTransform;

		[InfoBox("Список лейблов стоимости просмотра видео")]
		[SerializeField] UILabel[] _labelPrice;
		[InfoBox("Лейбл ценника до просмотра видео")]
		[SerializeField] UILabel _labelBeforePrice;
		[InfoBox("Лейбл ценника после просмотра видео")]
		[SerializeField] UILabel _labelAfterPrice;

		[InfoBox("Фейковая кнопка просмотра видео в магазине")]
		[SerializeField] GameObject _fakeFreeCoinsShop;
		[InfoBox("Фейковая кнопка просмотра видео в геймовере")]
		[SerializeField] GameObject _fakeFreeCoinsGameOver;

		[InfoBox("Панель с информацией о недосмотренном видео")]
		[SerializeField] TweenAlpha _widgetNoResult;
		[InfoBox("Панель с информацией об отсутствии видео")]
		[SerializeField] TweenAlpha _videoNotReady;

		[InfoBox("Значения награды (миниальное, максимальное и шаг уменьшения)")]
		[SerializeField] int _videoRewardMin = 20;
		[SerializeField] int _videoRewardMax = 50;
		[SerializeField] int _videoRewardStep = 10;
		int _videoRewardValue;

		bool _videoInView;
		EGameState _gameStateOnStartingVideoRewarded;

		void Start () {
			// Loads the saved value, or the maximum the first time; labels show it with a plus
			// sign, such as "+50".
			_videoRewardValue = EncryptedPlayerPrefs.GetInt("VideoReward", _videoRewardMax);
			string labelString = string.Format("+{0}", _videoRewardValue);
			foreach(UILabel label in _labelPrice)
				label.text = labelString;
		}

		public void ShowVideoReward() {
			if(AdsController.Instance.CheckVideoReward()) {
				if(_videoInView)
					return;
				_videoInView = true;
			
				_gameStateOnStartingVideoRewarded = GameController.Instance.GameState;
				// UIButton.current is the button whose click is being handled, so this has to run
				// from a button event; its position is where the crystals start.
				_buttonTransform = UIButton.current.transform;
				AdsController.Instance.ShowVideoReward(AfterShowVideo);
			}
			else {
				_videoNotReady.ResetToBeginning();
				_videoNotReady.PlayForward();
			}
		}

		public void AfterShowVideo(bool reward)
		{
			if(reward)
				StartCoroutine(VideoRewardAction());
			else
				StartCoroutine(AfterVideoIncomplete());
		}

		public IEnumerator VideoRewardAction()
		{
			yield return new WaitForEndOfFrame();
			SoundController.Instance.PlayClip((int)SoundController.GUISounds.Reward);
			// Only game-over and shop get a fake button and opening tweens.
			if(_gameStateOnStartingVideoRewarded == EGameState.GameOver) {
				_fakeFreeCoinsGameOver.SetActive(true);
				GUIAnimator.Instance.PlayTweenersGroup("VideoGameOverBefore");	
			} else if(_gameStateOnStartingVideoRewarded == EGameState.Shop) {
				_fakeFreeCoinsShop.SetActive(true);
				GUIAnimator.Instance.PlayTweenersGroup("VideoShopBefore");	
			}

			yield return new WaitForSeconds(1.5f);

			_fakeFreeCoinsShop.SetActive(false);
			_fakeFreeCoinsGameOver.SetActive(false);
			// The crystals use the value from before the step below lowers it, so the player gets
			// the amount the labels showed.
			GUICoinsManager.Instance.CreateCrystalls(AfterRewarVideo, _videoRewardValue, _buttonTransform.position, 15);

			// Each watch lowers the next reward by one step, clamped to [min, max]: with the
			// defaults that is 50, 40, 30, 20, then 20 every time after.
			_videoRewardValue = Mathf.Clamp(_videoRewardValue - _videoRewardStep, _videoRewardMin, _videoRewardMax);
			SavingData.SetData("VideoReward", _videoRewardValue);
		}

		public void AfterRewarVideo() {
			if(_gameStateOnStartingVideoRewarded == EGameState.GameOver) {
				GUIAnimator.Instance.PlayTweenersGroup("VideoGameOverAfter");	
				GUIGameOver.Instance.ReplaceNewSkinButton();
			} else if(_gameStateOnStartingVideoRewarded == EGameState.Shop) {
				GUIAnimator.Instance.PlayTweenersGroup("VideoShopAfter");	
			}

			GameController.Instance.GameState = _gameStateOnStartingVideoRewarded;

			// The labels catch up to the lowered value only after the crystals finish.
			string labelString = string.Format("+{0}", _videoRewardValue);
			foreach(UILabel label in _labelPrice)
				label.text = labelString;

			_videoInView = false;
		}

		/// <summary>
		/// An unfinished video gives nothing and leaves the reward value unchanged.
		/// </summary>
		IEnumerator AfterVideoIncomplete() {
			_widgetNoResult.PlayForward();
			yield return new WaitForSeconds(2.5f);
			_widgetNoResult.PlayReverse();
			yield return new WaitForSeconds(0.5f);

			GameController.Instance.GameState = _gameStateOnStartingVideoRewarded;

			_videoInView = false;
		}
	}
}
