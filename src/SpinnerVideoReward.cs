/*
 * Runs a twelve-sector prize wheel where the first spin is free and later spins need a rewarded
 * video. Start shuffles the reward values onto the sector labels. Spin or Respin switches the game
 * state, randomizes the pointer and goes through ShowVideoReward to AfterVideoReward. After a
 * first reward a button appears whose OnGetReward starts the spin; later rewards spin at once.
 * VideoRewardAction speeds up, holds and slows the pointer, reads the prize under it and hands it
 * to GUICoinsManager, whose callback AfterRewarVideo restores the captured game state.
 * _videoInView blocks overlapping runs until AfterRewarVideo or AfterVideoIncomplete clears it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;

namespace QuadaNex
{
	public class SpinnerVideoReward : MonoSingleton<SpinnerVideoReward>
	{
		[SerializeField] GameObject _gameobjectReEarnButton;

		[SerializeField] UILabel _labelAfterPrice;
		[SerializeField] TweenAlpha _fadeSpinnerSprite;
		[SerializeField] TweenAlpha _widgetNoResult;
		[SerializeField] TweenAlpha _videoNotReady;
		[SerializeField] TweenScale _rewardButtonTweenScale;
		[InfoBox("Трансформ указателя")]
		[SerializeField] Transform _spinnerTransform;
		TweenScale _spinnerTweenScale;
		GameObject _spinnerFlickerGameObject;
		[InfoBox("Список лейблов стоимости вознаграждения")]
		[SerializeField] UILabel[] _priceRevardLabels;		
		/// <summary>
		/// Filled in Start from the first child of each price label's parent, so index i colors the
		/// sector behind label i.
		/// </summary>
		UISprite[] _spinnerSectorSprites;
		[InfoBox("Список цветов секторов")]
		[SerializeField] Color[] _spinnerSectorColors;
		float _spinnerCurrentSpeedFast;
		float _spinnerCurrentSpeed;
		float speedUpValue;
		/// <summary>
		/// Either 1 or -1; every rotation step is multiplied by it.
		/// </summary>
		float _spinnerRorateDirection;
		float _spinnerTimeRotation;
		float _currentSpinnerSoundPitch;
		bool _spinnerIsRotate;

		[FoldoutGroup("Настройки рулетки")]
		[InfoBox("Стандартная скорость вращения указателя")]
		[SerializeField] float _spinnerSpeedStandart = 5.5f;
		[FoldoutGroup("Настройки рулетки")]
		[InfoBox("Максимальная скорость вращения указателя (мин / макс)")]
		[SerializeField] float _spinnerSpeedFastMin = 8f;
		[FoldoutGroup("Настройки рулетки")]
		[SerializeField] float _spinnerSpeedFastMax = 10f;
		[FoldoutGroup("Настройки рулетки")]
		[InfoBox("Значение уменьшения скорости вращения указателя")]
		[SerializeField] float _spinnerSpeedDown = 0.2f;
		[FoldoutGroup("Настройки рулетки")]
		[InfoBox("Время ускорения вращения указателя")]
		[SerializeField] float _spinnerTimeAcceleration = 2f;
		[FoldoutGroup("Настройки рулетки")]
		[InfoBox("Время вращения указателя на большой скорости (мин / макс)")]
		[SerializeField] float _spinnerTimeRotationMin = 4f;
		[FoldoutGroup("Настройки рулетки")]
		[SerializeField] float _spinnerTimeRotationMax = 4f;
		[FoldoutGroup("Настройки рулетки")]
		[InfoBox("Мнинимальный / максимальный питч для звука рулетки")]
		[SerializeField] float _spinnerSoundPitchMin = 0.5f;
		[SerializeField] float _spinnerSoundPitchMax = 1f;

		[FoldoutGroup("Настройки рулетки")]
		[InfoBox("Список значений награды")]
		[SerializeField] int[] _videoReward;
		int[] _tempVideoReward;
		int _videoRewardValue;

		int _spinnerSector;
		/// <summary>
		/// The last sector a tick sound played for, so a new tick plays only when the pointer
		/// enters another sector.
		/// </summary>
		int _spinnerOldSector;


		bool _spinnerIsUse;
		bool _spinnerIsRun;
		bool _videoInView;		
		public bool VideoInView { get { return _videoInView; } }

		EGameState _gameStateOnStartingVideoRewarded;

		/// <summary>
		/// False after Spin, so that reward only reveals the reward button; it is then set true, so
		/// a later Respin spins right after its video.
		/// </summary>
		bool _isRespin;
		
		void Start()
		{
			// While this saved flag is not 1, the next spin is free and needs no video.
			_spinnerIsUse = SavingData.GetData ("SpinnerIsUse") == 1;
			_spinnerTweenScale = _spinnerTransform.GetComponent<TweenScale>();
			_spinnerFlickerGameObject = _spinnerTransform.GetChild(0).gameObject;

			_tempVideoReward = new int[_videoReward.Length];
			_spinnerSectorSprites = new UISprite[_priceRevardLabels.Length];
			for(int i = 0, count = _priceRevardLabels.Length ; i < count ; ++i)
			{
				_spinnerSectorSprites[i] = _priceRevardLabels[i].transform.parent.GetChild(0).GetComponent<UISprite>();
			}

			FillRewardLabels();
			// Range(0, 100) gives 0–99, so 51–99 (49 values) turn one way and 0–50 (51 values)
			// turn the other.
			_spinnerRorateDirection = UnityEngine.Random.Range(0, 100) > 50 ? 1 : -1;
		}

		public void Spin()
		{
			_isRespin = false;
			Respin();
		}

		public void Respin()
		{
			// Only paid spins need a ready video; the free first spin goes on without one.
			if(_spinnerIsUse)
				if(!AdsController.Instance.CheckVideoReward())
				{
					_videoNotReady.ResetToBeginning();
					_videoNotReady.PlayForward();
					return;
				}

			if(_videoInView)
				return;
			_videoInView = true;

			// Shop and game-over map to their spinner states, and ShowVideoReward captures the new
			// state, so that is the state restored at the end.
			if(GameController.Instance.GameState == EGameState.Shop)
				GameController.Instance.GameState = EGameState.SpinnerMenu;
			else if(GameController.Instance.GameState == EGameState.GameOver)
				GameController.Instance.GameState = EGameState.SpinnerGameOver;
			StartCoroutine(InputController.Instance.EscapeButtonCoroutine());

			_labelAfterPrice.GetComponent<TweenAlpha>().enabled = false;
			_labelAfterPrice.alpha = 0;

			_spinnerRorateDirection = UnityEngine.Random.Range(0, 100) > 50 ? 1 : -1;
			_spinnerTransform.Rotate(0, 0, UnityEngine.Random.Range(0f, 360f));

			_spinnerCurrentSpeed = 0;
			
			ShowVideoReward();
		}

		public void ShowVideoReward()
		{
			// The game state is captured first, so AfterRewarVideo restores it after the free
			// spin too. The free first spin is saved as used straight away and rewarded as if the
			// ad had been watched.
			_gameStateOnStartingVideoRewarded = GameController.Instance.GameState;
			if(!_spinnerIsUse)
			{
				_spinnerIsUse = true;
				SavingData.SetData ("SpinnerIsUse", 1);
				GUIGameOver.Instance.ReplaceSpinnerButtons();
				AfterVideoReward(true);
				return;
			}


			_spinnerIsUse = true;

			AdsController.Instance.ShowVideoReward(AfterVideoReward);
		}

		public void AfterVideoReward(bool reward)
		{
			StopCoroutine("RotateSpinner");

			if(reward) 
			{
				GUIGameOver.Instance.ResetInterstetialCounter();
				GUIAnimator.Instance.PlayTweenersGroup("SpinnerRespin");

				if(_isRespin)
					StartCoroutine(VideoRewardAction());
				else
				{
					// On the first reward the spinner hides and the reward button appears;
					// OnGetReward then starts the spin.
					_spinnerTransform.gameObject.SetActive(false);
					_rewardButtonTweenScale.PlayForward();
					_isRespin = true;
				}
			}
			else
				StartCoroutine(AfterVideoIncomplete());
		}

		public void OnGetReward() 
		{
			_rewardButtonTweenScale.PlayReverse();
			StartCoroutine(VideoRewardAction());
		}



		IEnumerator VideoRewardAction()
		{
			yield return new WaitForSeconds(0.2f);
			// The spinner is shown again at full scale, since the reward button step or an earlier
			// result left it hidden.
			_spinnerTransform.gameObject.SetActive(true);
			_spinnerTransform.localScale = Vector3.one;

			yield return new WaitForSeconds(0.5f);
			
			// Over _spinnerTimeAcceleration seconds, each step adds deltaTime times a gain rising
			// linearly from 0 to the peak, capped at the peak. Over 2 s this sums to about the
			// peak, so a peak of 9 ends near 9 degrees per step.
			_spinnerCurrentSpeedFast = UnityEngine.Random.Range(_spinnerSpeedFastMin, _spinnerSpeedFastMax);
			_spinnerIsRun = true;

			float timer = 0;
			while(timer < _spinnerTimeAcceleration)
			{
				speedUpValue = Mathf.Lerp(0, _spinnerCurrentSpeedFast, timer / _spinnerTimeAcceleration);
				_spinnerCurrentSpeed += Time.deltaTime * speedUpValue;
				if(_spinnerCurrentSpeed > _spinnerCurrentSpeedFast)
					_spinnerCurrentSpeed = _spinnerCurrentSpeedFast;

				_spinnerTransform.Rotate(0, 0, _spinnerCurrentSpeed * _spinnerRorateDirection);
				ColorizeSector();

				timer += Time.deltaTime;
				yield return new WaitForSeconds(0.01f);
			}

			// The peak speed is held for a random time in [min, max], which is 4 s with both
			// defaults. It turns by the peak, while _spinnerCurrentSpeed keeps its earlier value
			// for the slowdown.
			timer = 0;
			_spinnerTimeRotation = UnityEngine.Random.Range(_spinnerTimeRotationMin, _spinnerTimeRotationMax);
			while(timer < _spinnerTimeRotation)
			{
				_spinnerTransform.Rotate(0, 0, _spinnerCurrentSpeedFast * _spinnerRorateDirection);
				ColorizeSector();

				timer += Time.deltaTime;
				yield return new WaitForSeconds(0.01f);
			}

			// Subtracts _spinnerSpeedDown every 0.02 s step until the speed reaches zero: from 9
			// with the default 0.2 this takes 45 steps, at least 0.9 s.
			while(_spinnerCurrentSpeed > 0)
			{
				_spinnerTransform.Rotate(0, 0, _spinnerCurrentSpeed * _spinnerRorateDirection);
				ColorizeSector();
				yield return new WaitForSeconds(0.02f);
				_spinnerCurrentSpeed -= _spinnerSpeedDown;
				if(_spinnerCurrentSpeed < 0)
					_spinnerCurrentSpeed = 0;
			}

			// Uses the same sector formula as ColorizeSector; the label text is parsed as an
			// integer, which works because FillRewardLabels writes plain numbers.
			_labelAfterPrice.text = _priceRevardLabels[11 - (int)_spinnerTransform.rotation.eulerAngles.z / 30].text;
			_videoRewardValue = Int32.Parse(_labelAfterPrice.text);

			yield return new WaitForSeconds(0.5f);
			_spinnerFlickerGameObject.SetActive(true);
			_spinnerTweenScale.PlayForward();
			SoundController.Instance.PlayClip((int)SoundController.GUISounds.Transfer);

			yield return new WaitForSeconds(1.6f);

			_spinnerFlickerGameObject.SetActive(false);
			_spinnerTweenScale.enabled = false;
			_spinnerTweenScale.ResetToBeginning();
			_spinnerTransform.gameObject.SetActive(false);

			_fadeSpinnerSprite.PlayForward();

			// AfterRewarVideo runs once the crystals finish, ending the run.
			GUICoinsManager.Instance.CreateCrystalls(AfterRewarVideo, _videoRewardValue, _spinnerTransform.position, 15);
		}


		public void AfterRewarVideo()
		{
			GUIAnimator.Instance.PlayTweenersGroup("SpinnerAfterRespin");	
			GameController.Instance.GameState = _gameStateOnStartingVideoRewarded;
			// As for the video reward, only the game-over screen's slots change; in the shop the
			// open tab stays.
			if(_gameStateOnStartingVideoRewarded == EGameState.SpinnerGameOver)
				GUIGameOver.Instance.ReplaceNewSkinButton();
			_gameobjectReEarnButton.SetActive(true);

			_fadeSpinnerSprite.PlayReverse();

			_spinnerIsRun = false;
			_videoInView = false;
		}

		/// <summary>
		/// Turns at the current speed with no end of its own; only StopCoroutine halts it.
		/// </summary>
		IEnumerator RotateSpinner()
		{
			while (true)
			{
				_spinnerTransform.Rotate(0, 0, _spinnerCurrentSpeed * _spinnerRorateDirection);
				ColorizeSector();
				yield return new WaitForSeconds(0.01f);
			}
		}

		void ColorizeSector()
		{
			// Twelve 30-degree bins counted backward from 11; the cast happens before the integer
			// division. For example, z = 95 gives 95 / 30 = 3, so sector 8, and z from 330 to 359
			// gives sector 0.
			_spinnerSector = 11 - (int)_spinnerTransform.rotation.eulerAngles.z / 30;

			_spinnerSectorSprites[_spinnerSector].color = _spinnerSectorColors[_spinnerSector];
			// Neighbor indexes wrap, so 11 comes before 0 and 0 comes after 11. Both neighbors are
			// greyed, so only the current sector stays colored whichever way the pointer turns.
			UISprite previousSector = _spinnerSectorSprites[_spinnerSector - 1 < 0 ? 11 : _spinnerSector - 1];
			Color previousGrayColor = ColorManager.Instance._guiColors[(int)ColorManager.GUIColors.Preambula_grey];
			_spinnerSectorSprites[_spinnerSector + 1 > 11 ? 0 : _spinnerSector + 1].color = previousGrayColor;
			previousSector.color = previousGrayColor;

			_priceRevardLabels[_spinnerSector].color = Color.white;
			UILabel previousLabel = _priceRevardLabels[_spinnerSector - 1 < 0 ? 11 : _spinnerSector - 1];
			Color greyColor = ColorManager.Instance._guiColors[(int)ColorManager.GUIColors.Dark_grey];
			_priceRevardLabels[_spinnerSector + 1 > 11 ? 0 : _spinnerSector + 1].color = greyColor;
			previousLabel.color = greyColor;

			if(_spinnerIsRun && _spinnerSector != _spinnerOldSector)
			{
				_spinnerOldSector = _spinnerSector;

				// Pitch falls as speed rises: full speed gives _spinnerSoundPitchMin and rest
				// gives the max. With the defaults, half speed gives 0.75.
				_currentSpinnerSoundPitch = Mathf.Lerp(_spinnerSoundPitchMax, _spinnerSoundPitchMin, _spinnerCurrentSpeed / _spinnerCurrentSpeedFast);
				SoundController.Instance.SetAudioSourcePitch((int)SoundController.MusicSounds.Spinner, _currentSpinnerSoundPitch);
				SoundController.Instance.PlayOneShotClip((int)SoundController.MusicSounds.Spinner, (int)SoundController.MusicSpinner.Fight);
			}
		}

		void FillRewardLabels()
		{
			// The values are copied so they can be zeroed as they are used while _videoReward
			// stays unchanged.
			for(int i = 0, count = _tempVideoReward.Length ; i < count ; ++i)
			{
				_tempVideoReward[i] = _videoReward[i];
			}

			int index;
			foreach(UILabel label in _priceRevardLabels)
			{
				// Draws indexes 0–11 until it finds an unused positive value, so each value lands
				// on one label. Zero and negative entries are never placed. The loop ends only
				// while unused positive values remain among the first twelve.
				while(true)
				{
					index = UnityEngine.Random.Range(0, 12);
					if(_tempVideoReward[index] > 0)
					{
						label.text = _tempVideoReward[index].ToString();
						_tempVideoReward[index] = 0;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Runs when the video did not finish: the notice stays 2.5 s, fades for 0.5 s, then the
		/// captured state returns with no prize.
		/// </summary>
		IEnumerator AfterVideoIncomplete()
		{
			_widgetNoResult.PlayForward();
			yield return new WaitForSeconds(2.5f);
			_widgetNoResult.PlayReverse();
			yield return new WaitForSeconds(0.5f);

			GameController.Instance.GameState = _gameStateOnStartingVideoRewarded;

			AdsController.Instance.CheckVideoReward();

			_spinnerIsRun = false;
			_videoInView = false;
		}
	}
}
