/*
 * Drives the in-game interface for a run. At start it loads the record, coins, vibration setting
 * and levels marker from SavingData. During play it turns distance into score, keeps the record
 * and coin labels in step and saves them. It also plays named GUIAnimator tween groups for the
 * menu, shop, settings, pause, continue, game over and levels screens. _levelType is set through
 * SetLevelType, which also pushes that type's level data to the ring, player, coin and world
 * managers, and it picks the main-mode groups (type 0) or the special-level groups. A run usually
 * goes StartGame, then UpdateDistance or AddScore calls, then GameOver, then ResetWorld to restore
 * the record and share widgets.
 */
using System;
using System.Collections;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// Контроллер, руководит графическим интерфейсом отображает текущее состояние игрового процесса.
    /// </summary>
    public class GUIController : MonoSingleton<GUIController>
    {
        /// <summary>
        /// Distance that must be exceeded before the next point is given. UpdateDistance moves it
        /// ahead by ScoreMultiplier, and ResetWorld sets it to ScoreMultiplier.
        /// </summary>
        private float _oldDistance;
        
        /// <summary>
        /// Every label here is overwritten with the current score, but only when AddScore is called
        /// with useRecord true. StartGame resets them to "0".
        /// </summary>
        [LabelText("Лейбл игровых очков")]
        [SerializeField] private UILabel[] _scoresLabels;

        /// <summary>
        /// Cached record, loaded from "BestScore" in Start and raised with each point that goes
        /// past it.
        /// </summary>
        private int _bestScores;
        [LabelText("Список лейблов рекордных очков")]
        [SerializeField] private UILabel[] _bestScoresLabels;
        /// <summary>
        /// AddScore uses index 0 and index 1 as a pair, so this array needs at least two entries.
        /// OnBestScore hides 0 and shows 1, and ResetWorld swaps them back.
        /// </summary>
        [LabelText("Список рекордны очков в геймовере")]
        [SerializeField] private GameObject[] _bestScoresGameOverGameObjects;
        [LabelText("Список кнопок шаринга")]
        [SerializeField] private TweenAlpha[] _shareButtonTweenAlphas;

        [LabelText("Кнопки ноадс")]
        [SerializeField] private GameObject[] _buttonsNoads;
        
        [FoldoutGroup("Очки"), LabelText("Корона бестскоров в игре"), SuffixLabel("_crownBlinkSprites", Overlay = true)]
        [SerializeField] private BlinkSprite _crownBlinkSprite;
        private UISprite _crownSprite;

        [LabelText("Слайдер подсказка")]
        [SerializeField] private Transform _helpSlider;
        [LabelText("Переключатель вибрации")]
        [SerializeField] private UIToggle _hapticToggle;

        [LabelText("Освещение от скайбокса")]
        [SerializeField] private ReflectionProbe _reflectionProbe;

        [LabelText("Твинскейл коолайдера геймовера")]
        [SerializeField] private TweenScale _gameOverColliderTweenScale;

        [LabelText("Восклицательный знак на уровнях")]
        [SerializeField] private UISprite _atentionLevelsLabel;
        
        [LabelText("Нижний коллайдер для свайпов")]
        [SerializeField] private BoxCollider _bottomCollider;
        
        /// <summary>
        /// True once the current run has passed the record, so OnBestScore fires only once per run.
        /// StartGame clears it. GameOver reads it to decide whether to submit the score.
        /// </summary>
        private bool _bestScoresFlag;
        
        /// <summary>
        /// Кнопки GDPR.
        /// </summary>
        [LabelText("Кнопка политики безопасности")]
        [SerializeField] private GameObject _buttonGDPR;
        
        [SerializeField] private UILabel _scoresMultiplierLabel;
        private TweenAlpha _scoresMultiplierTweenAlpha;
        
        /// <summary>
        /// Монетки.
        /// </summary>
        [SerializeField] private UILabel _coinsLabel;
        [SerializeField] private UILabel _coinsForSkinLabel;
        [SerializeField] private UIWidget _bestScoresInGame;
        /// <summary>
        /// Cached coin balance, kept equal to the saved "Coins" value by UpdateCoins.
        /// </summary>
        private int _coins;

        /// <summary>
        /// Allows one continue offer per run. StartGame sets it and GameOver always clears it, so a
        /// second loss in the same run goes straight to the game over screen.
        /// </summary>
        private bool _continueGameEnabled;

        [SerializeField] private UISprite _specialLevelDescroptionSprite;
        private UILabel _specialLevelDescroptionLabel;
        [SerializeField] private string[] _specialLevelDescroptionKeys = default;

        public bool IsRecord
        {
            get { return _bestScoresFlag; }
            set { _bestScoresFlag = value; }
        }

        public float ScoreMultiplier { get; set; }

        public int Scores { get; set; }

        /// <summary>
        /// Current level type. 0 selects the main-mode tween groups in every branch below, and any
        /// other value selects the special-level groups.
        /// </summary>
        private int _levelType;

        private WorldManager _worldManager;
        private GUIAnimator _guiAnimator;
        private GameController _gameController;
        private GUIGameOver _guiGameOver;
        private ContinueGame _continueGame;

        [SerializeField] private UILabel _specialLevelCaption;
        [SerializeField] private string _specialLevelKeyLocalize;

        /// <summary>
        /// All singleton references are cached before SetLevelType(0, 0) runs, because SetLevelType
        /// uses _worldManager. Start therefore needs those singletons to exist already.
        /// </summary>
        private void Start()
        {
            _worldManager = WorldManager.Instance;
            _guiAnimator = GUIAnimator.Instance;
            _gameController = GameController.Instance;
            _guiGameOver = GUIGameOver.Instance;
            _continueGame = ContinueGame.Instance;
            _scoresMultiplierTweenAlpha = _scoresMultiplierLabel.GetComponent<TweenAlpha>();
            _crownSprite = _crownBlinkSprite.GetComponent<UISprite>();

            // The description label must be the first child of the description sprite, or this
            // lookup fails.
            _specialLevelDescroptionLabel = _specialLevelDescroptionSprite.transform.GetChild(0).GetComponent<UILabel>();
            
            // Получаем рекорд
            _bestScores = SavingData.GetData("BestScore", 0);
            // The same stored record is written to every record label, so they all start out
            // equal.
            Array.ForEach(_bestScoresLabels, label => label.text = _bestScores.ToString());
            
            // Получаем наши монетки
            _coins = SavingData.GetData("Coins", 0);
            _coinsLabel.text = _coins.ToString();
            
            // Получаем и устанавливаем состояние вибрации
            GameController._hapticIsEnabled = SavingData.GetData("HapticEnable") == 1;
            _hapticToggle.Set(GameController._hapticIsEnabled, false);

            // Получаем состояние знака восклицания
            _atentionLevelsLabel.alpha = SavingData.GetData("ExclamationPointLevels");
            
            // Starts in main mode at level 0, so the ring, player, coin and world managers get
            // main-mode data before the first run.
            SetLevelType(0, 0);

            Invoke(nameof(Initialize), 1f);
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// Pausing is handled only while a run is active and the state is Game. The state moves to
        /// Pause, music stops, and the pause panel matching the level type is shown. Hiding that
        /// panel is left to GameContinueAfterPaused.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (!GameController._gameIsRun) return;

            if (!pauseStatus)
            {
                if (_gameController.GameState == EGameState.Pause)
                {
                }
            }
            else if (_gameController.GameState == EGameState.Game)
            {
                _gameController.GameState = EGameState.Pause;
                SoundController.Instance.StopMusic();
                if (_levelType == 0)
                {
                    _guiAnimator.PlayTweenersGroup("PauseShow", 0f);
                }
                else
                {
                    _guiAnimator.PlayTweenersGroup("PauseSpecialShow", 0f);
                }
            }
        }

        /// <summary>
        /// Обновление определенного расстояния, очки которого добавляются.
        /// </summary>
        /// <param name="distance">Дистанция.</param>
        /// <param name="useRecord">Что-то с рекодом.</param>
        public void UpdateDistance(float distance, bool useRecord)
        {
            if (distance > _oldDistance)
            {
                _oldDistance = distance + ScoreMultiplier;
                AddScore(1, useRecord);
            }
        }

        /// <summary>
        /// Добавление очков.
        /// </summary>
        /// <param name="score">Набранные очки.</param>
        /// <param name="useRecord">Использовать ли рекорд.</param>
        public void AddScore(int score, bool useRecord)
        {
            Scores += score;

            // Если это особый тип
            if (!useRecord) return;
            
            Array.ForEach(_scoresLabels, label => label.text = Scores.ToString());

            // Если сейчас больше чем лучший
            if (Scores > _bestScores)
            {
                // Both branches end with OnBestScore called once and the flag set. The first
                // covers a run with no previous record. After it runs, _bestScores is above zero,
                // so it cannot fire again. The second covers passing an existing record, and the
                // flag blocks repeat calls for the rest of the run.
                if (_bestScores == 0)
                {
                    _bestScoresFlag = true;
                    OnBestScore();
                }

                if (!_bestScoresFlag)
                {
                    OnBestScore();
                    _bestScoresFlag = true;
                }

                Array.ForEach(_bestScoresLabels, label => label.text = Scores.ToString());
                _bestScores = Scores;

                // The record is saved on every point above it, not only at game over, so it is
                // kept even if the run never reaches GameOver.
                SavingData.SetData("BestScore", Scores);
            }
        }

        /// <summary>
        /// Switches the record display to its new-record form: the game over pair is swapped, the
        /// crown blinks, the in-game record widget is hidden and each share button tween is
        /// toggled. ResetWorld restores every one of these.
        /// </summary>
        private void OnBestScore()
        {
            _bestScoresGameOverGameObjects[0].SetActive(false);
            _bestScoresGameOverGameObjects[1].SetActive(true);
            _crownBlinkSprite.StartBlink(2f);
            _bestScoresInGame.alpha = 0f;
            
            Array.ForEach(_shareButtonTweenAlphas, item => item.Toggle());
        }

        /// <summary>
        /// Обновление коэффициента очков.
        /// </summary>
        /// <param name="score">Набранные очки.</param>
        public void UpdateMultiplier(int score)
        {
            if (ScoreMultiplier > 1f)
            {
                _scoresMultiplierLabel.text = string.Format("+{0}", score);
                _scoresMultiplierTweenAlpha.enabled = false;
                _scoresMultiplierTweenAlpha.tweenFactor = 0f;
                _scoresMultiplierTweenAlpha.PlayForward();
            }
        }

        /// <summary>
        /// Обновление монет.
        /// </summary>
        /// <param name="value">Звезды монеты.</param>
        public void UpdateCoins(int value)
        {
            _coins += value;
            _coinsLabel.text = _coins.ToString();
            // Кладем уже новое значение
            SavingData.SetData("Coins", _coins);
        }

        /// <summary>
        /// Когда игра начинается.
        /// </summary>
        public void StartGame()
        {
            _bottomCollider.enabled = false;

            // Восстановление начальных значений состояния игры
            _continueGameEnabled = true;
            Scores = 0;

            Array.ForEach(_scoresLabels, label => label.text = "0");

            _bestScoresFlag = false;
        }

        /// <summary>
        /// Старт лвл в специальной игре.
        /// </summary>
        /// <param name="levelName">Название лвл.</param>
        private void StartGameSpecialLevel(string levelName)
        {
            // Получение типа текущего уровня и номер уровня (На каком уровне суть)
            _levelType = int.Parse(levelName.Substring(6, 1));
            int level = int.Parse(levelName.Substring(8, 2));

            // Установка описания текущего уровня игры
            switch (_levelType)
            {
                case 1:
                    _specialLevelDescroptionSprite.spriteName = "new_h_level_info_Gems";
                    _specialLevelDescroptionLabel.text =
                        LocalizationManager.GetTranslation(_specialLevelDescroptionKeys[0]);
                    break;
                case 2:
                    _specialLevelDescroptionSprite.spriteName = "new_h_level_info_RedBreak";
                    _specialLevelDescroptionLabel.text =
                        LocalizationManager.GetTranslation(_specialLevelDescroptionKeys[1]);
                    break;
                case 3:
                    _specialLevelDescroptionSprite.spriteName = "new_h_level_info_RedTake";
                    _specialLevelDescroptionLabel.text =
                        LocalizationManager.GetTranslation(_specialLevelDescroptionKeys[2]);
                    break;
                case 4:
                    _specialLevelDescroptionSprite.spriteName = string.Empty;
                    _specialLevelDescroptionLabel.text = string.Empty;
                    break;
            }

            // The localized caption is used as a format string with the level number shifted by
            // one, so level 0 is shown as 1.
            _specialLevelCaption.text = string.Format(LocalizationManager.GetTranslation(_specialLevelKeyLocalize), level + 1);
            
            // The new level data is pushed to the managers before they are reset below, so the
            // reset rebuilds the world from this level.
            SetLevelType(_levelType, level);

            // Запускаем наш уровень
            RingsManager.Instance.GameOver();
            PlayerController.Instance.ResetPlayer();
            CoinsManager.Instance.GameOver();
            _worldManager.ResetWorld();
        }

        /// <summary>
        /// Устанавливает тип текущего уровня.
        /// </summary>
        /// <param name="numberType">Номер типа уровня.</param>
        /// <param name="numberLevel">Номер уровня.</param>
        public void SetLevelType(int numberType, int numberLevel)
        {
            _levelType = numberType;
            
            //Получаем информацию по текущему уровню.
            LevelsManager.Level level = MonoSingleton<LevelsManager>.Instance.GetLevelData((ELevelType) _levelType);
            
            // Устанавливаем данные колец
            RingsManager.Instance.SetMainData(level);

            // Устанавливаем данные игрока
            PlayerController.Instance.SetMainData(level);

            // Устанавливаем данные монет
            CoinsManager.Instance.SetMainData(level);

            // Генерируем мир, первоначальная генерация
            _worldManager.SetMainData(level, numberLevel);
        }

        /// <summary>
        /// Game Over для индикации и графического отображения.
        /// </summary>
        /// <param name="delay">Задержка.</param>
        /// <param name="win">True - мы победили.</param>
        public void GameOver(float delay, bool win)
        {
            _gameOverColliderTweenScale.tweenFactor = 0f;
            _gameOverColliderTweenScale.PlayForward();

            if (_bestScoresFlag) SocialController.Instance.SubmitScore(Scores);


            if (!win && _continueGameEnabled && _continueGame.CheckContinue())
            {
                _continueGame.ShowPanel(delay);
                _guiAnimator.PlayTweenersGroup("ContinueOpen", delay);
            }
            else if (_levelType == 0)
            {
                GUIGameOver.Instance.GameOver();
                _guiAnimator.PlayTweenersGroup("GameOverOpen", delay);
            }
            else
            {
                GUIGameOver.Instance.CheckInterstitial();
                _guiAnimator.PlayTweenersGroup("GameOverLevelsShow", 0f);
                _guiAnimator.PlayTweenersGroup("GameOverLevelsHide", delay * 2f);
                _guiAnimator.PlayTweenersGroup("LevelsOpen", delay * 2f);
            }

            _continueGameEnabled = false;
        }

        /// <summary>
        /// Сброс мира.
        /// </summary>
        public void ResetWorld()
        {
            _bottomCollider.enabled = true;

            MainSkinManager.Instance.CheckNewSkinAvailable();

            _bestScoresGameOverGameObjects[0].SetActive(true);
            _bestScoresGameOverGameObjects[1].SetActive(false);
            _crownSprite.alpha = 0f;
            _bestScoresInGame.alpha = 1f;

            Array.ForEach(_shareButtonTweenAlphas, item =>
            {
                item.enabled = false;
                item.value = 1f;
            });

            _oldDistance = ScoreMultiplier;
        }

        /// <summary>
        /// Продолжить игру.
        /// </summary>
        public void GameContinue()
        {
            // Collapses the help slider to zero scale. ContinueAfterGameoverCoroutine brings it
            // back to full scale.
            _helpSlider.localScale = Vector3.zero;
        }

        /// <summary>
        /// Если после паузы мы хотим продолжить игру.
        /// </summary>
        public void GameContinueAfterPaused()
        {
            if (_levelType == 0)
            {
                _guiAnimator.PlayTweenersGroup("PauseHide", 0f);
            }
            else
            {
                _guiAnimator.PlayTweenersGroup("PauseSpecialHide", 0f);
            }
        }

        /// <summary>
        /// Закрыть окно продолжить игру после проигрыша.
        /// </summary>
        public void CloseContinueAfterGameover()
        {
            ContinueGame.Instance.StopCounter();
            _guiAnimator.PlayTweenersGroup("ContinueClose", 0f);
            if (_levelType == 0)
            {
                GUIGameOver.Instance.GameOver();
                _guiAnimator.PlayTweenersGroup("GameOverOpen", 0.5f);
            }
            else
            {
                GUIGameOver.Instance.CheckInterstitial();
                _guiAnimator.PlayTweenersGroup("GameOverLevelsShow", 0f);
                _guiAnimator.PlayTweenersGroup("GameOverLevelsHide", 1f);
                _guiAnimator.PlayTweenersGroup("LevelsOpen", 1f);
            }
        }

        /// <summary>
        /// После проигрыша мы хотим продолжить игру.
        /// </summary>
        public void ContinueAfterGameover()
        {
            _guiAnimator.PlayTweenersGroup("ContinueClose", 0f);
            StartCoroutine(ContinueAfterGameoverCoroutine());
        }

        /// <summary>
        /// Waits one second, letting the ContinueClose tweens play, before resuming the player,
        /// setting the state to GameContinue and showing the help slider again.
        /// </summary>
        private IEnumerator ContinueAfterGameoverCoroutine()
        {
            yield return new WaitForSeconds(1f);
            PlayerController.Instance.ContinueGame();

            _gameController.GameState = EGameState.GameContinue;
            _helpSlider.localScale = Vector3.one;
        }

        /// <summary>
        /// После открытия магазина.
        /// </summary>
        /// <returns>Ретурн.</returns>
        private IEnumerator AfterOpenShop()
        {
            yield return new WaitForSeconds(0.8f);
        }

        /// <summary>
        /// После закрытия магазина.
        /// </summary>
        /// <param name="selectSkin">Вызов для новых свойств на шкуре, есть ли новая шкура.</param>
        /// <returns>Ретурн.</returns>
        private IEnumerator AfterCloseShop(bool selectSkin)
        {
            yield return new WaitForSeconds(1f);
            MainSkinManager.Instance.CloseShop(selectSkin);
        }

        /// <summary>
        /// После закрытия геймовера и магазина.
        /// </summary>
        /// <returns>Ретурн.</returns>
        private IEnumerator AfterCloseGameOver()
        {
            yield return new WaitForSeconds(0.5f);
            _worldManager.ResetWorld();
        }

        /// <summary>
        /// Закрытие обучения.
        /// </summary>
        public void CloseTutorial()
        {
            _guiAnimator.PlayTweenersGroup("TutorialHide", 0f);
        }

        public void HideIAPButtons()
        {
            Array.ForEach(_buttonsNoads, btn => btn.SetActive(false));
        }

        #region MAIN MENU EVENTS

        /// <summary>
        /// Resets the run state through StartGame, then plays the start tweens for main mode or for
        /// a special level.
        /// </summary>
        public void OnPlayButton()
        {
            StartGame();

            if (_levelType == 0)
            {
                _guiAnimator.PlayTweenersGroup("PlayGame", 0f);
            }
            else
            {
                _guiAnimator.PlayTweenersGroup("PlayLevel", 0f);
            }
        }

        /// <summary>
        /// Hides the shop and sets the state to Game directly, without calling StartGame, so the
        /// score and continue allowance are not reset here.
        /// </summary>
        public void OnPlayFromShopButton()
        {
            _guiAnimator.PlayTweenersGroup("ShopHide", 0f);
            _gameController.GameState = EGameState.Game;
        }

        public void OnContinueGameButton()
        {
            _continueGame.ShowVideoReward();
        }

        public void OnCloseContinueGameButton()
        {
            CloseContinueAfterGameover();
        }

        /// <summary>
        /// Opens the shop on a random skin if a new one is available, or on the last skin
        /// otherwise, both after 0.7 seconds. The shop opens 0.2 seconds after the menu starts
        /// closing.
        /// </summary>
        public void OnShopOpenButton()
        {
            // Если есть новый скин
            if (MainSkinManager.Instance.CheckNewSkinAvailable())
            {
                MainSkinManager.Instance.OpenShopRandomSkin(0.7f);
            }
            else
            {
                MainSkinManager.Instance.OpenShopLastSkin(0.7f);
            }

            StartCoroutine(InputController.Instance.EscapeButtonCoroutine());
            _gameController.GameState = EGameState.Shop;
            _guiAnimator.PlayTweenersGroup("MenuClose", 0f);
            _guiAnimator.PlayTweenersGroup("ShopOpen", 0.2f);
        }

        /// <summary>
        /// Открытие магазина для геймовера и игры.
        /// </summary>
        public void OnOpenShopFromGameOverButton()
        {
            // Если есть новый скин
            if (MainSkinManager.Instance.CheckNewSkinAvailable())
            {
                MainSkinManager.Instance.OpenShopRandomSkin(0.7f);
            }

            StartCoroutine(AfterCloseGameOver());
            _bestScoresFlag = false;
            StartCoroutine(InputController.Instance.EscapeButtonCoroutine());
            _gameController.GameState = EGameState.Shop;
            AdsController.Instance.KetchappSquareHide();
            _guiAnimator.PlayTweenersGroup("GameOverClose", 0f);
            _guiAnimator.PlayTweenersGroup("ShopOpen", 0.4f);
        }

        public void OnShopCloseToMenuButton(bool selectSkin)
        {
            _gameController.GameState = EGameState.Menu;
            StartCoroutine(AfterCloseShop(selectSkin));
            _guiAnimator.PlayTweenersGroup("ShopClose", 0f);
            _guiAnimator.PlayTweenersGroup("MenuOpen", 0.2f);
        }

        public void OnSettingsOpenButton()
        {
            _guiAnimator.PlayTweenersGroup("MenuClose", 0f);
            _guiAnimator.PlayTweenersGroup("SettingsOpen", 0.2f);
        }

        public void OnSettingsCloseButton()
        {
            _guiAnimator.PlayTweenersGroup("SettingsClose", 0f);
            _guiAnimator.PlayTweenersGroup("MenuOpen", 0.2f);
        }

        public void OnGameOverOpenButton()
        {
        }

        public void OnGameOverCloseButton()
        {
            AdsController.Instance.KetchappSquareHide();
            StartCoroutine(AfterCloseGameOver());
            _guiAnimator.PlayTweenersGroup("GameOverClose", 0f);
            _guiAnimator.PlayTweenersGroup("MenuOpen", 0.3f);
        }

        public void OnPresetntHideButton()
        {
            MonoSingleton<GameController>.Instance.GameState = EGameState.GameOver;
            _guiAnimator.PlayTweenersGroup("GiftHide", 0f);
        }

        public void OnSpinnerOpenButton()
        {
            _guiAnimator.PlayTweenersGroup("SpinnerShow", 0f);
            SpinnerVideoReward.Instance.Spin();
        }

        /// <summary>
        /// Returns the state to the screen the spinner was opened from: SpinnerMenu goes back to
        /// Shop and SpinnerGameOver goes back to GameOver. Any other state is left unchanged.
        /// </summary>
        public void OnSpinnerHideButton()
        {
            _guiAnimator.PlayTweenersGroup("SpinnerHide", 0f);
            if (_gameController.GameState == EGameState.SpinnerMenu)
            {
                _gameController.GameState = EGameState.Shop;
            }
            else if (_gameController.GameState == EGameState.SpinnerGameOver)
            {
                _gameController.GameState = EGameState.GameOver;
            }
            
            StartCoroutine(InputController.Instance.EscapeButtonCoroutine());
        }

        public void OnOpenOtherGame()
        {
            // The single digit at index 12 of the pressed button's name indexes the two parallel
            // lists of app ids and URLs. A '1' there selects element 1 of both, so only indexes 0
            // to 9 can be reached.
            int item = int.Parse(UIButton.current.name.Substring(12, 1));
            NativeAndroid.Instance.OpenOtherApps(CommonData.Instance.OTHER_APP_GOOGLE_ID[item],
                CommonData.Instance.OTHER_APP_GOOGLE_URL[item]);
        }

        public void OnFacebook()
        {
            NativeAndroid.Instance.RequestOpenFacebook(null, "com.facebook.katana",
                "fb://facewebmodal/f?href=" + CommonData.Instance.PUBLISHER_FB);
        }

        public void OnRemoveAds()
        {
            IAPController.Instance.NoAds();
        }

        public void OnRestorePurshase()
        {
            IAPController.Instance.RestoreTransactions();
        }

        public void OnRateApp()
        {
            NativeAndroid.Instance.RateApp();
        }

        public void OnLeaderboard()
        {
            SocialController.Instance.ShowLeaderboard();
        }

        #region Шестеренка на начало

        public void OnSwitchHapricEffect()
        {
            // Reads the toggle that raised the event and saves its value as 1 or 0, the same form
            // Start reads back.
            GameController._hapticIsEnabled = UIToggle.current.value;
            SavingData.SetData("HapticEnable", GameController._hapticIsEnabled ? 1 : 0);
        }

        #endregion

        #region Уровни

        public void OnOpenLevelsListButton()
        {
            _guiAnimator.PlayTweenersGroup("MenuClose", 0f);
            _guiAnimator.PlayTweenersGroup("LevelsOpen", 0.2f);
        }

        public void OnCloseLevelsListButton()
        {
            if (_gameController.GameState == EGameState.GameOver)
            {
            }
            // Leaving the levels list always goes back to main mode at level 0, and the world is
            // rebuilt from that data before the menu opens.
            SetLevelType(0, 0);
            _worldManager.ResetWorld();
            _guiAnimator.PlayTweenersGroup("LevelsClose", 0f);
            _guiAnimator.PlayTweenersGroup("MenuOpen", 0.2f);
        }

        public void OnPlaySpecialLevelButton()
        {
            // Убрать знак воскл.
            SavingData.SetData("ExclamationPointLevels", 0);
            _atentionLevelsLabel.alpha = 0f;
            _guiAnimator.PlayTweenersGroup("LevelsHide", 0f);
            // The pressed button's name is used as the level name, so it must follow the format
            // StartGameSpecialLevel parses.
            StartGameSpecialLevel(UIButton.current.name);
        }

        public void OnCloseShopToLevelsButton()
        {
            _gameController.GameState = EGameState.Menu;
            // Closes the shop with selectSkin false and opens the levels list rather than the
            // menu.
            StartCoroutine(AfterCloseShop(false));
            _guiAnimator.PlayTweenersGroup("ShopClose", 0f);
            _guiAnimator.PlayTweenersGroup("LevelsOpen", 0.2f);
        }

        #endregion

        public void OnOpenGDPR()
        {
        }

        #endregion
    }
}
