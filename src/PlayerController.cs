/*
 * Runs the player in a tube runner. Update moves the root forward along z at the current speed,
 * raises that speed each time the world generator advances, counts down to a ghost spawn and eases
 * speed back up after a start, continue or pause. LateUpdate ends the run when the body drifts
 * farther from the tube center than the allowed radius. OnCollectRing and OnBrokenRing grow and
 * reset the body scale, that radius, the side boundaries and the combo particles together.
 * GameOver restores the start state and runs once from Start. SetMainData feeds level values that
 * GameOver then applies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using Sirenix.OdinInspector;
using UnityEngine;
using HedgehogTeam.EasyTouch;
using Opencoding.CommandHandlerSystem;

namespace QuadaNex
{
    /// <summary>
    /// Owns the moving root, its body child, the camera offset and the tube's side boundary
    /// objects; its public methods are the game-flow entry points.
    /// </summary>
    public class PlayerController : MonoSingleton<PlayerController>
    {
        /// <summary>
        /// Read-only outside. Only the Update ramp, the continue lerp and the GameOver reset change
        /// it.
        /// </summary>
        public float Speed {
            get { return _speed; }
        }
        
        
        /// <summary>
        /// World x of the body, which is child 0 of the root as cached in Start.
        /// </summary>
        public float BodyXPosition
        {
            get
            {
                return _bodyTransform.position.x;
            }
        }

        #region SERIALIZABLE FIELDS
        [FoldoutGroup("Общие настройки")] [InfoBox("Камера игрока")]
        [SerializeField] private Camera _mainCamera;
        [FoldoutGroup("Управление игроком")] [InfoBox("Скорость на старте")]
        [SerializeField] private float _startingSpeed = 20f;
        [FoldoutGroup("Управление игроком")] [InfoBox("Максимальная скорость")]
        [SerializeField] private float _maxSpeed = 30f;
        [FoldoutGroup("Управление игроком")] [InfoBox("Значение увеличения скорости")]
        [SerializeField] private float _increaseSpeed = 0.5f;
        [FoldoutGroup("Управление игроком")] [InfoBox("Количество шагов для увеличения скорости")]
        [SerializeField] private int _startingStepsToSpeedUp = 5;
        [FoldoutGroup("Управление игроком")] [InfoBox("Количество шагов для увеличения скорости")]
        [SerializeField] private int _amountStepsToSpeedUp = 5;
        [FoldoutGroup("Управление игроком")] [InfoBox("Амплитуда смещения в стороны")]
        [SerializeField] private float _shiftingValue = 1f;
        [FoldoutGroup("Управление игроком")] [InfoBox("Скорость затухания смещения в стороны")]
        [SerializeField] private float _shiftingSpeed = 5f;
        [FoldoutGroup("Управление игроком")] [InfoBox("Крайняя блоковая позиция игрока")]
        [SerializeField] private float _outsidePosition = 4f;
        [FoldoutGroup("Общие настройки")] [InfoBox("Время нормализации скорости при продолжении  (сек)")]
        [SerializeField] private float _timerToNormalizeSpeed = 2f;
        
        [FoldoutGroup("Управление игроком")] [InfoBox("Центр трубы, объект за которым следим")]
        [SerializeField] private Transform _centerTube;
        [FoldoutGroup("Управление игроком")] [InfoBox("Величина смещения игрока для начисления очков")]
        [SerializeField] private float _pointsSpeedFactor = 10f;
        [FoldoutGroup("Управление игроком")] [InfoBox("Величина множителя слежения камеры за позицией игрока")]
        [SerializeField] private float _cameraFolowFactor = 0.5f;
        [FoldoutGroup("Управление игроком")] [InfoBox("Максимальное расстояние от центра трубы до центра кольца")]
        [SerializeField] private float _distanceBetweenPlayerTube = 0.64f;
        [FoldoutGroup("Управление игроком")] [InfoBox("Значение смещения боковых коллайдеров-ограничителей")]
        [SerializeField] private float _sidesCollidersShiftFactor = 6.25f;

        [FoldoutGroup("Призрак")] [InfoBox("Использовать призрака")]
        [SerializeField] private bool _useGhostPlayer = false;
        /// <summary>
        /// Compared in SetMainData with System.Random.NextDouble, which lies in [0, 1). A value of
        /// 1 or more therefore always arms the ghost.
        /// </summary>
        [FoldoutGroup("Призрак")] [InfoBox("Вероятность появления призрака в текущей игре % (0 - 1)")]
        [SerializeField] private float _probabilitySpawnGhos = 0.5f;
        [FoldoutGroup("Призрак")] [InfoBox("Стартовое расстояние от игрока до призрака (мин / макс)")]
        [SerializeField] private float _distanceFromPlayerToGhostMin = 10f;
        [FoldoutGroup("Призрак")] [SerializeField] private float _distanceFromPlayerToGhostMax = 20f;
        
        [FoldoutGroup("Призрак")][InfoBox("Скорость игрока для запуска призрака (мин / макс)")]
        [SerializeField] private float _speedPlayerForSpawnGhostMin = 10f;
        [FoldoutGroup("Призрак")] [SerializeField] private float _speedPlayerForSpawnGhostMax = 10f;
        [FoldoutGroup("Призрак")] [InfoBox("Количество секций после достижения нужной скорости (мин / макс)")]
        [SerializeField] private float _amountSectionsForSpawnGhostMin = 10f;
        [FoldoutGroup("Призрак")] [SerializeField] private float _amountSectionsForSpawnGhostMax = 10f;

        /// <summary>
        /// Ghost countdown state. SetMainData arms it; Update counts sections only while speed is
        /// at or above the rolled threshold, spawns the ghost once at zero and clears the flag.
        /// </summary>
        private bool _ghostInGame = false;
        private float _speedPlayerForSpawnGhostCurrent = 0;
        private float _amountSectionsForSpawnGhostCurrent = 0;
        /// <summary>
        /// Used only for the ghost roll. The threshold and section count use UnityEngine.Random.
        /// </summary>
        private System.Random _random = new System.Random();

        /// <summary>
        /// Captured in Start. The current uniform body scale is tracked through its x component.
        /// </summary>
        private Vector3 _initializeBodyScale;
        private float _currentScaleBody;
        
        [FoldoutGroup("Эффекты комбо")] [InfoBox("Спрайт комбоэффекта")]
        [SerializeField] private TweenAlpha _comboCircleTweenAlpha;
        
        [FoldoutGroup("Эффекты комбо")]
        [SerializeField] private TweenColor _bodyTweenColor;
        /// <summary>
        /// Taken in Start from the same object that holds _comboCircleTweenAlpha.
        /// </summary>
        private TweenScale _comboCircleTweenScale;
        
        [FoldoutGroup("Эффекты комбо")] [InfoBox("Значение на которое увеличивается кольцо")]
        [SerializeField] private float _comboScaleFactor = 0.1f;
        [FoldoutGroup("Эффекты комбо")] [InfoBox("Максимальный размер кольца")]
        [SerializeField] private float _maximalScale = 1.5f;
        
        private Transform _transform;
        [FoldoutGroup("Партиклы ios")] [InfoBox("Партиклы белые")]
        [SerializeField] private ParticleSystem _comboWhiteParticleSystem;
        [FoldoutGroup("Партиклы ios")] [InfoBox("Партиклы чёрные")]
        [SerializeField] private ParticleSystem _comboBlackParticleSystem;
        [FoldoutGroup("Партиклы ios")] [InfoBox("Партиклы огонь")]
        [SerializeField] private ParticleSystem _comboFireParticleSystem;
        [FoldoutGroup("Партиклы ios")] [InfoBox("Партиклы голубой огонь")]
        [SerializeField] private ParticleSystem _comboBlueFireParticleSystem;
        [FoldoutGroup("Партиклы ios")] [InfoBox("Партиклы длинный огонь")]
        [SerializeField] private ParticleSystem _comboLongFireParticleSystem;
        
        /// <summary>
        /// These three Android systems are the ones the particle methods below play, stop and
        /// resize.
        /// </summary>
        [FoldoutGroup("Партиклы android")] [InfoBox("Партиклы белые")]
        [SerializeField] private ParticleSystem _comboWhiteParticleSystemAndoid;
        [FoldoutGroup("Партиклы android")] [InfoBox("Партиклы чёрные")]
        [SerializeField] private ParticleSystem _comboBlackParticleSystemAndoid;
        [FoldoutGroup("Партиклы android")] [InfoBox("Партиклы огонь")]
        [SerializeField] private ParticleSystem _comboFireParticleSystemAndoid;

        
        [FoldoutGroup("Дебажные данные")]
        [SerializeField] private float _speed;
        #endregion
        #region PRIVATE FIELDS
        /// <summary>
        /// Assigned only in ChangeSkin, so every blink call depends on a skin having been set
        /// first.
        /// </summary>
        private Blink _bodyBlink;
        private Transform _bodyTransform;
        private TweenScale _bodyTweenScale;
        /// <summary>
        /// The inspector curve is kept for growth tweens. The linear 0→1 curve below is swapped in
        /// for the shrink on a broken ring.
        /// </summary>
        private AnimationCurve _bodyTweenScaleOriginal;
        private AnimationCurve _bodyTweenScaleSimple = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

        private Transform _cameraTransform;
        private Vector3 _cameraInitPosition;
        private Vector3 _cameraNewPosition;

        private GameController _gameController;
        private GUIController _guiController;
        private WorldManager _worldManager;
        
        /// <summary>
        /// Selects the particle case in ParticlesOnCollet; it is reset to 0 on a broken ring and on
        /// GameOver.
        /// </summary>
        private int _currentNumberCombo;
        private float _startSwipePosition;

        /// <summary>
        /// Generator advances left before the next speed increase.
        /// </summary>
        private int _curretnStep;
        /// <summary>
        /// Continue-lerp state: while the flag is set, Update drives speed from 0 to
        /// _speedBeforeGameOver over _timerToNormalizeSpeed using _passedTime.
        /// </summary>
        private bool _afterContinue;
        private float _speedBeforeGameOver;
        private float _passedTime;

        private float _shiftPosition;
        [FoldoutGroup("Дебажные данные")] 
        [SerializeField] private Vector3 _bodyXPosition;
        /// <summary>
        /// Last measured distance from the tube center to the body, taken in LateUpdate.
        /// </summary>
        private float _distance;
        private Pool _crystalCollectPool;

        /// <summary>
        /// Side boundary objects at children 1 and 2 of _centerTube; they are placed at ±7.4 plus
        /// any combo shift.
        /// </summary>
        private Transform _centerLeftTube;
        private Transform _centerRightTube;
        /// <summary>
        /// Inspector radius kept in Start so broken rings and GameOver can restore it.
        /// </summary>
        private float initDdistanceBetweenPlayerTube;
        #endregion



		[FoldoutGroup("Общие настройки")]
		[InfoBox("Твинротейшн рутового объекта тела игрока")]
		[SerializeField]
		private TweenRotation _bodyTweenRotation;
		
		/// <summary>
		/// Transform of the rotation tween. Its child 0 → child 0 may carry a ColorizeSprite that
		/// StartGame and ResetPlayer drive.
		/// </summary>
		private Transform _bodyContainerTransform;
		
		/// <summary>
		/// True for any level type other than Simple; it disables colorizing and is passed to the
		/// distance display.
		/// </summary>
		private bool _specialLevels;
		private int _specialLevelType;

		/// <summary>
		/// Resolves the singletons and caches children by index: child 0 is the body and child 1 →
		/// child 1 is the camera. The hierarchy must match these indices. It then calls GameOver to
		/// put every field in its start state.
		/// </summary>
		private void Start()
        {

            _gameController = MonoSingleton<GameController>.Instance;
            _guiController = MonoSingleton<GUIController>.Instance;
			
			// A saved value of 1 means the tutorial prompt is still pending.
			_tutorial = SavingData.GetData("Tutorial") == 1;
            
            _guiController.ScoreMultiplier = _pointsSpeedFactor;

            _transform = transform;
            _bodyTransform = _transform.GetChild(0);
            
            _bodyTweenScale = _bodyTransform.GetComponent<TweenScale>();
            _bodyTweenScaleOriginal = _bodyTweenScale.animationCurve;
            _initializeBodyScale = _bodyTransform.localScale;
            _currentScaleBody = _initializeBodyScale.x;
            // Setting both ends to the initial scale makes the first growth tween start from the
            // real size.
            _bodyTweenScale.from = _bodyTweenScale.to = _initializeBodyScale;

            // The camera's local position here is the baseline that GameOver restores.
            _cameraTransform = _transform.GetChild(1).GetChild(1);
            _cameraInitPosition = _cameraTransform.localPosition;
            _cameraNewPosition = _cameraInitPosition;

            _centerLeftTube = _centerTube.GetChild(1);
            _centerRightTube = _centerTube.GetChild(2);

            _worldManager = MonoSingleton<WorldManager>.Instance;

            _comboCircleTweenScale = _comboCircleTweenAlpha.GetComponent<TweenScale>();
            initDdistanceBetweenPlayerTube = _distanceBetweenPlayerTube;

            _crystalCollectPool = PoolCollection.GetPool(EPools.CrystalEffect);
			
			_bodyContainerTransform = _bodyTweenRotation.transform;

			GameOver();
        }

        /// <summary>
        /// A pause during Game or Pause arms the continue lerp toward the starting speed rather
        /// than the current one. After resuming, speed climbs from 0; with a start of 20 and a 2 s
        /// timer it is 10 one second later.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            // Static flag; nothing happens before a run has been started.
            if (!GameController._gameIsRun)
            {
                return;
            }
            if (pauseStatus)
            {
                if (_gameController.GameState == EGameState.Game || _gameController.GameState == EGameState.Pause)
                {
                    _speedBeforeGameOver = _startingSpeed;
                    _passedTime = 0f;
                    _afterContinue = true;
                }
            }
            else
            {
                
            }
        }


        private void Update()
        {
            if (_gameController.GameState == EGameState.Game)
            {
                // Moves the root along its own z axis, so it goes forward at _speed units per
                // second.
                _transform.Translate(0f, 0f, _speed * Time.deltaTime);
                _guiController.UpdateDistance(_transform.position.z, !_specialLevels);
				
                // The tutorial fires once, when the first ring comes within 10 units. It stops the
                // drag, leaves the Game state so this method stops moving the player, saves speed
                // for the later continue and passes the flag to RingsManager. Level type 2 skips
                // it.
                if (_specialLevelType != 2 && _tutorial){
					Transform ring = MonoSingleton<RingsManager>.Instance.GetFirstRing();
					if (ring != null && Vector3.Distance (_transform.position, ring.position) < 10) {
						var quickDrag = _bodyTransform.GetComponent<QuickDrag> ();
						quickDrag.StopDrag ();
						Debug.Log ("StopDrag");
						_gameController.GameState = EGameState.Tutorial;
						MonoSingleton<GUIAnimator>.Instance.PlayTweenersGroup ("TutorialShow", 0);
						_speedBeforeGameOver = _speed;

						_tutorial = false;
						MonoSingleton<RingsManager>.Instance._tutorial = true;
						MonoSingleton<SoundController>.Instance.MusicPause ();
					}
				}
                

                // Spawns the ghost ahead of the player at a random distance, 10–20 units with the
                // defaults, moving at the player's current speed.
                if (_ghostInGame)
                {
                    if (_amountSectionsForSpawnGhostCurrent <= 0)
                    {
                        _ghostInGame = false;
                        MonoSingleton<GhostPlayer>.Instance
                            .Spawn(_speed, _transform.position.z + UnityEngine.Random.Range(_distanceFromPlayerToGhostMin, _distanceFromPlayerToGhostMax));
                    }
                }


                // Mathf.Lerp clamps t at 1, so the last frame lands exactly on the target. With a
                // target of 20 and a 2 s timer, 0.5 s in gives 5.
                if (_afterContinue)
                {
                    _passedTime += Time.deltaTime;
                    _speed = Mathf.Lerp(0f, _speedBeforeGameOver, _passedTime / _timerToNormalizeSpeed);
                    if (_passedTime >= _timerToNormalizeSpeed)
                    {
                        _afterContinue = false;
                    }
                }

                if (_worldManager._usePointsGenerator)
                {
                    // Runs once per MoveForward call below, whenever the player is within 100
                    // units of the next spawn point.
                    if (_transform.position.z + 100 >= _worldManager.PositionSpawnNextPoint)
                    {
                        _curretnStep--;
                        if (_curretnStep <= 0)
                        {
                            // The countdown restarts at the repeating step count. Speed is
                            // clamped, so 29.8 + 0.5 with a maximum of 30 gives 30.
                            _curretnStep = _amountStepsToSpeedUp;
                            _speed += _increaseSpeed;
                            if (_speed > _maxSpeed)
                            {
                                _speed = _maxSpeed;
                            }
                        }
                        
                        
                        if (_ghostInGame)
                        {
                            if (_speed >= _speedPlayerForSpawnGhostCurrent)
                            {
                                // Sections count only while the player is fast enough, so a slow
                                // run never spawns the ghost.
                                _amountSectionsForSpawnGhostCurrent -= 1;
                            }
                        }

                        _worldManager.MoveForward();
                    }
                }

                // Keeps the camera's y and z and eases its x toward the scaled body offset. The
                // move fraction is deltaTime × _shiftingSpeed, about 0.1 per frame at 50 fps with
                // 5, which makes the easing frame-rate dependent.
                _cameraNewPosition = new Vector3(_bodyTransform.localPosition.x * _cameraFolowFactor,
                    _cameraTransform.localPosition.y, _cameraTransform.localPosition.z);
                _cameraTransform.localPosition = Vector3.Lerp(_cameraTransform.localPosition,
                    _cameraNewPosition, Time.deltaTime * _shiftingSpeed);
            }
        }


        /// <summary>
        /// Runs after Update has moved the player. Copying the body z into the tube center makes
        /// the distance purely lateral. If it exceeds the radius, the body is clamped to the edge,
        /// the spline projector is switched off and the world manager ends the run.
        /// </summary>
        private void LateUpdate()
        {
            if (_gameController.GameState == EGameState.Game)
            {
                _centerTube.position = new Vector3(_centerTube.position.x, _centerTube.position.y, _bodyTransform.position.z);
                _distance = Vector3.Distance(_centerTube.position, _bodyTransform.position);
                if (_distance > _distanceBetweenPlayerTube)
                {
                    RepositionPlayerOnGameOver();
                    GetComponent<SplineProjector>().enabled = false;
                    _worldManager.GameOver();
                }
            }
        }

        /// <summary>
        /// Stops the drag so input can't push the body further. It then clamps x to the tube center
        /// ± radius and sets y to 0. A body already inside the range keeps its position. With
        /// center 0 and radius 0.64, x = 0.9 becomes 0.64.
        /// </summary>
        public void RepositionPlayerOnGameOver()
        {
            var quickDrag = _bodyTransform.GetComponent<QuickDrag>();
            quickDrag.StopDrag();
            
            if (_bodyTransform.position.x < _centerTube.position.x - _distanceBetweenPlayerTube)
            {
                _bodyTransform.position = new Vector3(_centerTube.position.x - _distanceBetweenPlayerTube, 0f, 
                    _bodyTransform.position.z);
            }
            else if (_bodyTransform.position.x > _centerTube.position.x + _distanceBetweenPlayerTube)
            {
                _bodyTransform.position = new Vector3(_centerTube.position.x + _distanceBetweenPlayerTube, 0f, 
                    _bodyTransform.position.z);
            }
        }
        
        
        public void Shift(float position)
        {
        }

        /// <summary>
        /// Arms the continue lerp toward the current speed, which GameOver set to the starting
        /// speed, so the run accelerates from 0 over the timer. Colorizing starts only on Simple
        /// levels that have a ColorizeSprite.
        /// </summary>
        public void StartGame()
        {
            _bodyTweenRotation.Toggle();
            _speedBeforeGameOver = _speed;
            _afterContinue = true;
            _passedTime = 0f;
            if (!_specialLevels && _bodyContainerTransform.GetChild(0).GetChild(0).GetComponent<ColorizeSprite>() != null)
            {
                _bodyContainerTransform.GetChild(0).GetChild(0).GetComponent<ColorizeSprite>().StartColorize();
            }
			
        
            if (_useGhostPlayer)
            {
            
            }
			
		}


        /// <summary>
        /// Re-enables the spline projector that LateUpdate disabled on a loss, stops the rotation
        /// tween and shrinks the body through OnBrokenRing. It blinks for 1 s, and the coroutine
        /// stops the blink.
        /// </summary>
        public void ResetPlayer()
        {
            // These values affect speed only while _afterContinue is set, and this method leaves
            // that flag unchanged.
            _speedBeforeGameOver = _speed;
            _passedTime = 0f;
            
            GetComponent<SplineProjector>().enabled = true;
            _bodyTweenRotation.enabled = false;
            
            _bodyBlink.StartBlink(0.2f);
            OnBrokenRing();
            
            
            if (!_specialLevels && _bodyContainerTransform.GetChild(0).GetChild(0).GetComponent<ColorizeSprite>() != null)
            {
                _bodyContainerTransform.GetChild(0).GetChild(0).GetComponent<ColorizeSprite>().StopColorize();
            }
			
            StartCoroutine(ResetPlayerCoroutine());
        }

        private IEnumerator ResetPlayerCoroutine()
        {
            yield return new WaitForSeconds(1f);
            _bodyBlink.StopBlink();
        }

        /// <summary>
        /// Returns everything to the start state: the root at the origin, the camera at its
        /// baseline and scale, radius, combo, particle shapes and side boundaries at their initial
        /// values. It then applies the level's starting speed and first step countdown, which is
        /// why SetMainData values take effect only after this runs.
        /// </summary>
        public void GameOver()
        {
            _afterContinue = false;
            _bodyTweenRotation.ResetToBeginning();
            _bodyBlink.StopBlink();
            
            
            _transform.position = Vector3.zero;
            _bodyTransform.localPosition = Vector3.zero;
            _cameraTransform.localPosition = _cameraInitPosition;
            _cameraNewPosition = _cameraTransform.localPosition;

            _currentScaleBody = _initializeBodyScale.x;
            _bodyTweenScale.from = _bodyTweenScale.to = _initializeBodyScale;
            _bodyTransform.localScale = _initializeBodyScale;
            
            _distanceBetweenPlayerTube = initDdistanceBetweenPlayerTube;

            _currentNumberCombo = 0;
            
            ParticlesOnGameOver();

            // ±7.4 is the unshifted boundary offset that OnCollectRing adds its shift to.
            _centerLeftTube.localPosition = new Vector3(-7.4f, 0f, 0f);
            _centerRightTube.localPosition = new Vector3(7.4f, 0f, 0f);

			
			
            _bodyXPosition = Vector3.zero;

            _shiftPosition = 0f;
            
            _speed = _startingSpeed;
            _curretnStep = _startingStepsToSpeedUp;
        }

        /// <summary>
        /// Drops speed to 0 and arms the lerp back to the last saved _speedBeforeGameOver. It
        /// recenters the body's local x on the tube center's world x and aligns the camera's world
        /// x with the body at once, skipping the eased follow.
        /// </summary>
        public void ContinueGame()
        {
            _afterContinue = true;
            _speed = 0f;
            _passedTime = 0f;
            
            _bodyTweenRotation.Toggle();
            _bodyBlink.StopBlink();

            _bodyTransform.localPosition = new Vector3(_centerTube.position.x, 0f, 0f);

            _cameraTransform.position = new Vector3(_bodyTransform.position.x * _cameraFolowFactor,
                _cameraTransform.position.y, _cameraTransform.position.z);
            
            
        }

        /// <summary>
        /// Restarts the three one-shot tweens from their start. It then grows the body by one step,
        /// widens the allowed radius and moves the side boundaries out, then plays the combo
        /// particles. From 1.0 with a step of 0.1, the first ring gives scale 1.1, radius 0.69 and
        /// boundaries at ±8.025.
        /// </summary>
        public void OnCollectRing()
        {
            _comboCircleTweenScale.tweenFactor = 0f;
            _comboCircleTweenScale.PlayForward();
            _comboCircleTweenAlpha.tweenFactor = 0f;
            _comboCircleTweenAlpha.PlayForward();
            _bodyTweenColor.tweenFactor = 0f;
            _bodyTweenColor.PlayForward();
            
            _currentScaleBody += _comboScaleFactor;
            // At the cap, the scale and radius stop growing and the tween runs from the maximum to
            // one step past it, 1.5 to 1.6 with the defaults.
            if (_currentScaleBody > _maximalScale)
            {
                _currentScaleBody = _maximalScale;
                _bodyTweenScale.from = new Vector3(_maximalScale, _maximalScale, _maximalScale);
                _bodyTweenScale.to = new Vector3(_currentScaleBody + _comboScaleFactor,
                    _currentScaleBody + _comboScaleFactor, _currentScaleBody + _comboScaleFactor);
            }
            else
            {
                MonoSingleton<RingsManager>.Instance.ResizeUpperRings();
                _distanceBetweenPlayerTube += _comboScaleFactor * 0.5f;
                // The new tween starts where the previous one aimed, so consecutive rings chain
                // without a jump.
                _bodyTweenScale.from = _bodyTweenScale.to;
                _bodyTweenScale.to = new Vector3(_currentScaleBody, _currentScaleBody, _currentScaleBody);
            }

            // Computed after clamping, so at the cap the boundaries stay at the shift for the
            // maximum scale.
            var shiftFactor = (_currentScaleBody - _initializeBodyScale.x) * _sidesCollidersShiftFactor;
            _centerLeftTube.localPosition = new Vector3(-(7.4f + shiftFactor), 0f, 0f);
            _centerRightTube.localPosition = new Vector3(7.4f + shiftFactor, 0f, 0f);

            _bodyTweenScale.animationCurve = _bodyTweenScaleOriginal;
            _bodyTweenScale.tweenFactor = 0f;
            _bodyTweenScale.PlayForward();
            
            _currentNumberCombo++;
            ParticlesOnCollet();
        }

        /// <summary>
        /// Shrinks the body back to its initial scale along the linear curve, clears the combo and
        /// stops the particles. It restores the radius and side boundaries.
        /// </summary>
        public void OnBrokenRing()
        {
            _currentScaleBody = _initializeBodyScale.x;
            _bodyTweenScale.animationCurve = _bodyTweenScaleSimple;
            // The scale was just reset, so this compares the initial scale with the maximum.
            // Normally that is lower, and the shrink starts from the last growth target.
            if (_currentScaleBody < _maximalScale)
            {
                _bodyTweenScale.from = _bodyTweenScale.to;    
            }
            else
            {
                _bodyTweenScale.from = new Vector3(_maximalScale, _maximalScale, _maximalScale);
            }
            _bodyTweenScale.to = _initializeBodyScale;
            _bodyTweenScale.tweenFactor = 0f;
            _bodyTweenScale.PlayForward();

            _currentNumberCombo = 0;
            
            ParticlesOnBroken();
            _distanceBetweenPlayerTube = initDdistanceBetweenPlayerTube;
            _centerLeftTube.localPosition = new Vector3(-7.4f, 0f, 0f);
            _centerRightTube.localPosition = new Vector3(7.4f, 0f, 0f);
        }

        /// <summary>
        /// Takes a pooled effect, places it at the crystal and parents it to the root so it travels
        /// with the player. It restarts the TweenScale on children 0 and 1 and returns the effect
        /// to the pool after 1 s.
        /// </summary>
        public void OnCrysralCollect(Transform crystal)
        {
            var effect = _crystalCollectPool.GetElement()._transform;
            effect.position = crystal.position;
            effect.parent = _transform;
            var scaler = effect.GetChild(0).GetComponent<TweenScale>();
            scaler.tweenFactor = 0f;
            scaler.PlayForward();
            scaler = effect.GetChild(1).GetComponent<TweenScale>();
            scaler.tweenFactor = 0f;
            scaler.PlayForward();

            StartCoroutine(CrysralCollectCoroutine(effect));
        }

        private IEnumerator CrysralCollectCoroutine(Transform effect)
        {
            yield return new WaitForSeconds(1f);
            _crystalCollectPool.FreeElement(effect, true);
        }

        /// <summary>
        /// The Blink must sit on the same object as the skin's TweenColor, because it is looked up
        /// there.
        /// </summary>
        public void ChangeSkin(Transform skin)
        {
            _bodyTweenColor = skin.GetComponent<TweenColor>();
            _bodyBlink = _bodyTweenColor.GetComponent<Blink>();
        }

        /// <summary>
        /// Copies the level's tuning into the fields; speed and step values apply at the next
        /// GameOver. Every call rerolls the ghost, and a failed roll leaves it disabled for this
        /// level.
        /// </summary>
        public void SetMainData(LevelsManager.Level levelData)
        {
            _specialLevels = levelData._levelType != ELevelType.Simple;
            _specialLevelType = (int)levelData._levelType;
            _pointsSpeedFactor = levelData._pointsSpeedFactor;
            _startingSpeed = levelData._startingSpeed;
            _maxSpeed = levelData._maxSpeed;
            _increaseSpeed = levelData._increaseSpeed;
            _startingStepsToSpeedUp = levelData._startingStepsToSpeedUp;
            _amountStepsToSpeedUp = levelData._amountStepsToSpeedUp;
            _shiftingValue = levelData._shiftingValue;
            _shiftingSpeed = levelData._shiftingSpeed;
            _comboScaleFactor = levelData._comboScaleFactor;
            _maximalScale = levelData._maximalScale;
            
            
            _useGhostPlayer = levelData._ghostIsEnabled;
            _ghostInGame = false;
            if (_useGhostPlayer)
            {
                var r = _random.NextDouble();
                
                if (r <= _probabilitySpawnGhos)
                {
                    _ghostInGame = true;
                    _speedPlayerForSpawnGhostCurrent = UnityEngine.Random.Range(_speedPlayerForSpawnGhostMin, _speedPlayerForSpawnGhostMax);
                    _amountSectionsForSpawnGhostCurrent = UnityEngine.Random.Range(_amountSectionsForSpawnGhostMin, _amountSectionsForSpawnGhostMax);
                }

            }
            
        }


#region PARTICLES

        /// <summary>
        /// Combo 1 plays white, 2 plays black and 3 plays fire; counts above 3 change nothing. Each
        /// emitter's shape is sized to the new scale target. Case 3 also resizes white and black
        /// without replaying them.
        /// </summary>
        private void ParticlesOnCollet()
        {
            switch (_currentNumberCombo)
            {
                case 1:
                    _comboWhiteParticleSystemAndoid.Play();
                    // ShapeModule is a struct that writes through to its particle system, so
                    // setting scale on this copy takes effect.
                    var tmp = _comboWhiteParticleSystemAndoid.shape;
                    tmp.scale = _bodyTweenScale.to;
                    break;
                case 2:
                    _comboBlackParticleSystemAndoid.Play();
                    tmp = _comboBlackParticleSystemAndoid.shape;
                    tmp.scale = _bodyTweenScale.to;
                    break;
                case 3:
                    tmp = _comboWhiteParticleSystemAndoid.shape;
                    tmp.scale = _bodyTweenScale.to;
                    tmp = _comboBlackParticleSystemAndoid.shape;
                    tmp.scale = _bodyTweenScale.to;
                    
                    _comboFireParticleSystemAndoid.Play();
                    tmp = _comboFireParticleSystemAndoid.shape;
                    tmp.scale = _bodyTweenScale.to;
                    break;
            }
        }

        /// <summary>
        /// Stops all three emitters and restores their shapes to the initial body scale.
        /// </summary>
        private void ParticlesOnBroken()
        {
            _comboWhiteParticleSystemAndoid.Stop();
            _comboBlackParticleSystemAndoid.Stop();
            _comboFireParticleSystemAndoid.Stop();
            
            var tmp = _comboWhiteParticleSystemAndoid.shape;
            tmp.scale = _initializeBodyScale;
            tmp = _comboBlackParticleSystemAndoid.shape;
            tmp.scale = _initializeBodyScale;
            tmp = _comboFireParticleSystemAndoid.shape;
            tmp.scale = _initializeBodyScale;
        }

        /// <summary>
        /// Restores shape sizes like ParticlesOnBroken but leaves the emitters running.
        /// </summary>
        private void ParticlesOnGameOver()
        {
            var tmp = _comboWhiteParticleSystemAndoid.shape;
            tmp.scale = _initializeBodyScale;
            tmp = _comboBlackParticleSystemAndoid.shape;
            tmp.scale = _initializeBodyScale;
            tmp = _comboFireParticleSystemAndoid.shape;
            tmp.scale = _initializeBodyScale;
        }
#endregion
		
		    /// <summary>
		    /// Loaded from saved data in Start and cleared in Update once the tutorial has fired.
		    /// </summary>
		    public bool _tutorial {get;set;}

    }
}
