/*
 * Builds and scrolls an endless tube along a spline. The spline's points are first laid out from
 * the origin; then each MoveForward call moves every point down one slot and generates a new point
 * after the old last one. getXPos groups points into sections that swing between the centre and a
 * side, and getZPos sets the forward spacing. Both widen their random ranges through step counters
 * that ResetWorld zeroes. Points past the empty opening may get a ring or else a coin, plus a
 * pooled collider marker kept in _points, while SetMainData loads per-level parameters and a point
 * budget that decides where a special level ends.
 */
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

namespace QuadaNex
{
    /// <summary>
    /// Scene-wide singleton holding the generator's tuning fields and the running state shared by
    /// RegenerateTube, MoveForward, getXPos and getZPos.
    /// </summary>
    public class WorldManager : MonoSingleton<WorldManager>
    {
        /// <summary>
        /// Z of the spline's last point, refreshed in Start, RegenerateTube and MoveForward; public
        /// so callers can read how far the tube reaches.
        /// </summary>
        public float PositionSpawnNextPoint;
    
        [SerializeField] private Transform _coinsParent;
        /// <summary>
        /// Coins found under _coinsParent in Start; ResetWorld respawns each of them.
        /// </summary>
        private Coin[] _coins;
    
        [InfoBox("Сплейн трубы", InfoMessageType.None)]
        [SerializeField] private SplineComputer _splineComputer;
        private TubeGenerator _tubeGenerator;
        /// <summary>
        /// Number of opening points that get no ring or coin; RegenerateTube draws it and compares
        /// it against _counterTotalPoints, and it also sets the first section's length for getXPos.
        /// </summary>
        private int _currentFirstCleanPoints;

        [InfoBox("Использовать генерацию трубы", InfoMessageType.None)]
        public bool _usePointsGenerator = true;
        [InfoBox("Количетсов пустых точек на старте (мин / макс)", InfoMessageType.None)]
        [SerializeField] private int _amountFirstCleanPointsMin = 10;
        [SerializeField] private int _amountFirstCleanPointsMax = 15;
    
        [FoldoutGroup("Настройки по Х", 0)]
        [InfoBox("Смещение секции дороги по Х", InfoMessageType.None)]
        [SerializeField] private float _shiftXSideMin = 0.5f;
        [FoldoutGroup("Настройки по Х", 0), SerializeField] private float _shiftXSideMax = 1.0f;

        [FoldoutGroup("Настройки по Х", 0), InfoBox("Величина на которую увеличивается смещение по Х в стороны (мин)", InfoMessageType.None)]
        [SerializeField] private float _multipleShiftXSideFactorForMin = 0.02f;
        [FoldoutGroup("Настройки по Х", 0), InfoBox("Максимальное значение величины смещения по Х в стороны (мин)", InfoMessageType.None)]
        [SerializeField] private float _multipleShiftXSideFactorForMinMax = 0.5f;
        [FoldoutGroup("Настройки по Х", 0), InfoBox("Величина на которую увеличивается смещение по Х в стороны (макс)", InfoMessageType.None)]
        [SerializeField] private float _multipleShiftXSideFactorForMax = 0.02f;
        [FoldoutGroup("Настройки по Х", 0), InfoBox("Максимальное значение величины смещения по Х в стороны (макс)", InfoMessageType.None)]
        [SerializeField] private float _multipleShiftXSideFactorForMaxMax = 0.5f;
        [FoldoutGroup("Настройки по Х", 0), InfoBox("Увеличение значения смещения в стороны, через количество секций", InfoMessageType.None)]
        [SerializeField] private int _multipleShiftXSideFactorIncreaseEveryStep = 3;
    
        [FoldoutGroup("Настройки по Х", 0), InfoBox("Количество точек на участке пути", InfoMessageType.None)]
        [SerializeField] private int _amountPointsInSectionMin = 5;
        [FoldoutGroup("Настройки по Х", 0), SerializeField] private int _amountPointsInSectionMax = 10;
    
        [FoldoutGroup("Настройки по Х", 0), InfoBox("Амплитуда смещения точки по координате Х", InfoMessageType.None)]
        [SerializeField] private float _shiftXPosMin = 0.1f;
        [FoldoutGroup("Настройки по Х", 0), SerializeField] private float _shiftXPosMax = 0.5f;

        [FoldoutGroup("Настройки по Х", 0), InfoBox("Величина на которую увеличивается смещение по Х (мин)", InfoMessageType.None)]
        [SerializeField] private float _multipleFactorForMin = 0.05f;
        [FoldoutGroup("Настройки по Х", 0), InfoBox("Максимальное значение величины смещения по Х (мин)", InfoMessageType.None)]
        [SerializeField] private float _multipleFactorForMinMax = 0.5f;
        [FoldoutGroup("Настройки по Х", 0), InfoBox("Величина на которую увеличивается смещение по Х (макс)", InfoMessageType.None)]
        [SerializeField] private float _multipleFactorForMax = 0.05f;
        [FoldoutGroup("Настройки по Х", 0), InfoBox("Максимальное значение величины смещения по Х (макс)", InfoMessageType.None)]
        [SerializeField] private float _multipleFactorForMaxMax = 0.5f;
    
        [FoldoutGroup("Настройки по Х", 0), InfoBox("Увеличение значения смещения через количество секций", InfoMessageType.None)]
        [SerializeField] private int _multipleFactorIncreaseEveryStep = 3;
        
        [FoldoutGroup("Настройки по Х", 0), InfoBox("Стартовое значение количества секций, после окторого начинается смещения из стороны в сторону минуя центр (мин / макс)", InfoMessageType.None)]
        [SerializeField] private int _startingShiftExtremeSideMin = 10;
        [FoldoutGroup("Настройки по Х", 0), SerializeField] private int _startingShiftExtremeSideMax = 10;
        
        [FoldoutGroup("Настройки по Х", 0), InfoBox("Периодичность смещения из стороны в сторону минуя центр (мин / макс)", InfoMessageType.None)]
        [SerializeField] private int _shiftExtremeSideMin = 10;
        [FoldoutGroup("Настройки по Х", 0), SerializeField] private int _shiftExtremeSideMax = 10;
        
        [FoldoutGroup("Настройки по Z", 0), InfoBox("Расстояние между точками по Z", InfoMessageType.None)]
        [SerializeField] private float _shiftZPosMin = 10f;
        [FoldoutGroup("Настройки по Z", 0), SerializeField] private float _shiftZPosMax = 10f;
        
        [FoldoutGroup("Настройки по Z", 0), InfoBox("Величина на которую увеличивается смещение по Z (мин)", InfoMessageType.None)]
        [SerializeField] private float _multipleZFactorForMin = 0.05f;
        [FoldoutGroup("Настройки по Z", 0), InfoBox("Максимальное значение величины смещения по Z (мин)", InfoMessageType.None)]
        [SerializeField] private float _multipleZFactorForMinMax = 0.5f;
        [FoldoutGroup("Настройки по Z", 0), InfoBox("Величина на которую увеличивается смещение по Z (макс)", InfoMessageType.None)]
        [SerializeField] private float _multipleZFactorForMax = 0.05f;
        [FoldoutGroup("Настройки по Z", 0), InfoBox("Максимальное значение величины смещения по Z (макс)", InfoMessageType.None)]
        [SerializeField] private float _multipleZFactorForMaxMax = 0.5f;
        
        [FoldoutGroup("Настройки по Z", 0), InfoBox("Увеличение значения смещения по Z через количество секций", InfoMessageType.None)]
        [SerializeField] private int _multipleZFactorIncreaseEveryStep = 3;

        [FoldoutGroup("Настройки по Z", 0), InfoBox("Периодичность смещения из стороны в сторону минуя центр (мин / макс)", InfoMessageType.None)]
        [SerializeField] private int _shiftZExtremeSideMin = 15;
        [FoldoutGroup("Настройки по Z", 0), SerializeField] private int _shiftZExtremeSideMax = 15;
    
        [InfoBox("Радиус трубы", InfoMessageType.None)]
        [SerializeField] private float _radiusMin = .5f;
        [SerializeField] private float _radiusMax = .5f;

        private float _currentRadius = 1f;
        /// <summary>
        /// Points generated by RegenerateTube and MoveForward together; it starts at 0 and only
        /// ResetWorld zeroes it, so the empty opening applies only after that reset.
        /// </summary>
        private int _counterTotalPoints;
    
        /// <summary>
        /// Offset of the current section: side (-1, 0 or 1) times a random width, added to every
        /// point of the section.
        /// </summary>
        private float _currentShiftSide;
        /// <summary>
        /// Section state: 0 is centre, -1 and 1 are the two sides.
        /// </summary>
        private int _currentSside;
        private int _lastSide;
        /// <summary>
        /// Counts picks from the centre that equal _lastSide; reaching 2 forces the opposite side
        /// and resets it.
        /// </summary>
        private int _counterRepeatSide;
        private int _multipleShiftXSideFactorIncreaseStep;
        private float _currentMultipleShiftXSideFactorMin;
        private float _currentMultipleShiftXSideFactorMax;
    
        private int _countPointsInSection;
        private int _multipleFactorIncreaseStep;
        private float _currentMultipleFactorForMin;
        private float _currentMultipleFactorForMax;
        /// <summary>
        /// Sections left before a side section jumps straight to the other side instead of
        /// returning to the centre.
        /// </summary>
        private int _currentShiftExtremeSide;
        
        private int _multipleZFactorIncreaseStep;
        private float _currentMultipleZFactorForMin;
        private float _currentMultipleZFactorForMax;
        private int _currentShiftZExtremeSide;
    
        private bool _currentSideValue;
        private bool _currentShiftValue;

        /// <summary>
        /// Set by getXPos on such a jump and consumed by the next getZPos, which then uses the
        /// fixed jump distance.
        /// </summary>
        private bool _shiftExtremeSide;

        private Pool _pointsPool;
        /// <summary>
        /// Pooled collider markers, one per generated point after the first, in creation order;
        /// emptied on game over and level reset, and trimmed one at a time by DespawnPoint.
        /// </summary>
        private List<Transform> _points;
        [SerializeField] private Transform _endLevelTransform;
        [SerializeField] private TweenAlpha[] _gradienTweenAlphas;
    
        [SerializeField] private UILabel _debugDataLabel;

        /// <summary>
        /// True when _levelType is above 0; switches spawning to the level's ring and crystal flags
        /// and turns on the point budget.
        /// </summary>
        private bool _specialLevel;
        private int _levelType;
        private int _levelNumber;
        /// <summary>
        /// Point budget for a special level, decremented once per point laid by RegenerateTube and
        /// once per MoveForward call. At exactly 0 MoveForward places the end marker, and below 0
        /// it stops extending the tube.
        /// </summary>
        private int _counterPointsInSpecialLevel;
        /// <summary>
        /// Reward for finishing the current level, set by SetMainData; 0 makes LevelComplet skip
        /// the reward screen.
        /// </summary>
        public int _levelReward;

        private bool _ringIsEnabled;
        private bool _crystalIsEnabled;
        
        private void Start()
        {
            _coins = _coinsParent.GetComponentsInChildren<Coin>();
        
            _tubeGenerator = _splineComputer.GetComponent<TubeGenerator>();

            _pointsPool = PoolCollection.GetPool(EPools.WorldPoint);
            _points = new List<Transform>();
        
            if (_usePointsGenerator)
            {
                // The existing last spline point gives the reach until the delayed RegenerateTube
                // call rebuilds the tube 0.1 s later.
                var points = _splineComputer.GetPoints();
                PositionSpawnNextPoint = points[points.Length - 1].position.z;
                Invoke(nameof(RegenerateTube), 0.1f);
            }
        }

        #region GameOver / Restart / Levels
        public void GameOver()
        {
            StartCoroutine(GameOverCoroutine());
        }

        private IEnumerator GameOverCoroutine()
        {
            // The state change and player repositioning happen at once; the short wait lets the
            // frame end before sounds play and the world is cleared.
            GameController.Instance.GameState = EGameState.GameOver;
            PlayerController.Instance.RepositionPlayerOnGameOver();
            if (!_specialLevel)
            {
                // The share texture is refreshed only in the normal, non-special mode.
                ShareController.Instance.ChangeTextureData();
            }
            yield return new WaitForSeconds(0.02f);

            SoundController.Instance.PlayClip(ESoundType.Fall);
            SoundController.Instance.StopMusic();

            // Every tracked marker goes back to the pool before the list is cleared, so the next
            // tube starts with none.
            foreach (var point in _points)
            {
                _pointsPool.FreeElement(point);
            }
            _points.Clear();
        
            PlayerController.Instance.ResetPlayer();

            CoinsManager.Instance.GameOver();
            RingsManager.Instance.GameOver();

            GUIController.Instance.GameOver(0.5f, false);
        }

        public void LevelComplet()
        {
            GameController.Instance.GameState = EGameState.GameOver;
            SoundController.Instance.StopMusic();
            // A positive reward adds one to the saved "OpenLevelsTotal" value and hands the reward
            // to the completion screen; otherwise the level resets at once.
            if (_levelReward > 0)
            {
                SavingData.SetData("OpenLevelsTotal", SavingData.GetData("OpenLevelsTotal") + 1);
                LevelCompleted.Instance.LevelComplete(_levelReward);
            }
            else
            {
                LevelCompletedReset();
            }
        }

        public void LevelCompletedReset()
        {
            // Opens the level through LevelsManager, then repeats GameOverCoroutine's cleanup
            // without its delay, sounds or share texture, and calls the GUI with 0 and true
            // instead of 0.5 and false.
            LevelsManager.Instance.OpenLevel(_levelType, _levelNumber);
            PlayerController.Instance.RepositionPlayerOnGameOver();
            foreach (var point in _points)
            {
                _pointsPool.FreeElement(point);
            }

            _points.Clear();
            CoinsManager.Instance.GameOver();
            RingsManager.Instance.GameOver();
            PlayerController.Instance.ResetPlayer();

            GUIController.Instance.GameOver(0, true);
        }
        #endregion GameOver / Restart / Levels
    
        public void ResetWorld()
        {
            MainSkinManager.Instance.ReturnOldSkin();
            GhostPlayer.Instance.Destawn();
            GUIController.Instance.ResetWorld();
        
            CoinsManager.Instance.ResetWorld();
            RingsManager.Instance.ResetWorld();
        
            PlayerController.Instance.GameOver();
            CameraController.Instance.ResetCameraPosition();

            // Setting tweenFactor to 1 and then resetting returns each gradient tween to its
            // start, undoing the PlayForward that MoveForward starts at a level end.
            foreach (var tweenAlpha in _gradienTweenAlphas)
            {
                tweenAlpha.tweenFactor = 1f;
                tweenAlpha.ResetToBeginning();
            }

            foreach (var coin in _coins)
            {
                coin.Spawn();
            }
        
            // Zeroing the growth bonuses and their step counters restores the narrowest ranges.
            // _counterTotalPoints must also be zeroed before RegenerateTube so the empty opening
            // applies again. _lastSide and _counterRepeatSide keep their values.
            _currentMultipleFactorForMin = 0f;
            _currentMultipleFactorForMax = 0f;
            _multipleFactorIncreaseStep = 0;
        
            _currentMultipleZFactorForMin = 0f;
            _currentMultipleZFactorForMax = 0f;
            _multipleZFactorIncreaseStep = 0;
        
            _currentMultipleShiftXSideFactorMin = 0f;
            _currentMultipleShiftXSideFactorMax = 0f;
            _multipleShiftXSideFactorIncreaseStep = 0;

            _counterTotalPoints = 0;

            if (_usePointsGenerator)
            {
                RegenerateTube();
            }

            // Parks the end-level marker far off the track until MoveForward places it again.
            _endLevelTransform.position = new Vector3(-100f, -100f, -100f);

            GameController.Instance.GameState = EGameState.Menu;
        }

        /// <summary>
        /// Relays every spline point from the origin outward, restarting the section state, then
        /// writes the points back and rebuilds the spline and mesh. Each pass places point i at
        /// currentPos and then computes the next position, so point 0 sits at the origin.
        /// </summary>
        private void RegenerateTube()
        {
            var points = _splineComputer.GetPoints();
            var currentPos = Vector3.zero;
            _currentSside = 0;
            // The chained assignment makes the first section as long as the empty opening. With 12
            // drawn, getXPos keeps the side offset at 0 for the next 11 calls and starts a new
            // section on the 12th.
            _countPointsInSection = _currentFirstCleanPoints = Random.Range(_amountFirstCleanPointsMin, _amountFirstCleanPointsMax);
            _currentShiftSide = 0;
            _currentShiftExtremeSide = Random.Range(_startingShiftExtremeSideMin, _startingShiftExtremeSideMax);
            
            for (var i = 0; i < points.Length; i++)
            {
                if (_specialLevel)
                {
                    // Each point laid here counts against a special level's budget, so the initial
                    // tube uses part of it before the player moves.
                    _counterPointsInSpecialLevel--;
                }
            
                _counterTotalPoints++;
            
                // After the empty opening, a special level spawns only while more than 3 points of
                // budget remain, so the stretch just before the end stays empty. A ring is tried
                // first and a coin only if SpawnRing returned false; in special levels each is
                // also gated by the level's flags.
                if (_counterTotalPoints > _currentFirstCleanPoints)
                {
                    if (_specialLevel)
                    {
                        if (_counterPointsInSpecialLevel > 3)
                        {
                            if (_ringIsEnabled)
                            {
                                if (!RingsManager.Instance.SpawnRing(currentPos))
                                {
                                    if(_crystalIsEnabled)CoinsManager.Instance.SpawnCoin(currentPos);
                                }
                            }
                            else
                            {
                                if (_crystalIsEnabled) CoinsManager.Instance.SpawnCoin(currentPos);
                            }
                        }
                    }
                    else
                    {
                        if (!RingsManager.Instance.SpawnRing(currentPos))
                        {
                            CoinsManager.Instance.SpawnCoin(currentPos);
                        }
                    }
                }

                // Point 0 gets no marker; each other point takes one from the pool with its
                // collider re-enabled, since DespawnPoint disables it.
                if (i > 0)
                {
                    var point = _pointsPool.GetElement()._transform;
                    point.position = currentPos;
                    point.GetComponent<BoxCollider>().enabled = true;
                    _points.Add(point);
                } 
            
                points[i].position = currentPos;
                // The radius is drawn per point here, but MoveForward shifts only position, normal
                // and colour, so each size stays with its slot.
                points[i].size = Random.Range(_radiusMin, _radiusMax);

                // getXPos must run before getZPos, which C# guarantees by evaluating arguments
                // left to right, so a jump flagged in getXPos sets the Z gap of this same point.
                currentPos = new Vector3(getXPos(), 0, currentPos.z + getZPos());
            }
        
            PositionSpawnNextPoint = points[points.Length - 1].position.z;
            _splineComputer.SetPoints(points);
    
            // Evaluates into a scratch array sized by the spline's iteration count, then rebuilds
            // the spline and the tube mesh from the new points.
            var res = new SplineResult[_splineComputer.iterations];
            _splineComputer.Evaluate(ref res, 0, 1f);
            _splineComputer.Rebuild();
            _tubeGenerator.Rebuild(false);
        }

        /// <summary>
        /// Advances the tube by one point: each point takes the position, normal and colour of the
        /// next one, and a newly generated point replaces the last slot.
        /// </summary>
        public void MoveForward()
        {
            // The budget check comes before the generator check, so a special level counts down
            // even with generation off; once the budget drops below 0, nothing more is added.
            if (_specialLevel)
            {
                _counterPointsInSpecialLevel--;
                if (_counterPointsInSpecialLevel < 0) return;
            }
            
            if (!_usePointsGenerator)
                return;
        
            _splineComputer.space = SplineComputer.Space.Local;

            var points = _splineComputer.GetPoints();
            for (var i = 0; i < points.Length - 1; i++)
            {
                points[i].position = points[i + 1].position;
                points[i].normal = points[i + 1].normal;
                points[i].color = points[i + 1].color;
            }

            // The shift loop stops before the last slot, so it still holds the old last position,
            // and the new Z is measured from it.
            var currentPos = new Vector3(getXPos(), 0, points[points.Length - 1].position.z + getZPos());
            points[points.Length - 1].position = currentPos;

            // Fires only when the budget hits exactly 0. For example, a budget of 65 with a
            // 20-point tube leaves 45 after RegenerateTube, so the end marker and gradient tweens
            // appear on the 45th MoveForward.
            if (_levelType > 0 && _counterPointsInSpecialLevel == 0)
            {
                _endLevelTransform.position = points[points.Length - 1].position;

                foreach (var tweenAlpha in _gradienTweenAlphas)
                {
                    tweenAlpha.PlayForward();
                }
                
            }
            
            PositionSpawnNextPoint = points[points.Length - 1].position.z;
            
            _counterTotalPoints++;

            // Same spawn rules as in RegenerateTube, applied to the new last point.
            if (_counterTotalPoints > _currentFirstCleanPoints)
            {
                if (_specialLevel)
                {
                    if (_counterPointsInSpecialLevel > 3)
                    {
                        if (_ringIsEnabled)
                        {
                            if (!RingsManager.Instance.SpawnRing(points[points.Length - 1].position))
                            {
                                if(_crystalIsEnabled)CoinsManager.Instance.SpawnCoin(points[points.Length - 1].position);
                            }
                        }
                        else
                        {
                            if (_crystalIsEnabled) CoinsManager.Instance.SpawnCoin(points[points.Length - 1].position);
                        }
                    }
                }
                else
                {
                    if (!RingsManager.Instance.SpawnRing(points[points.Length - 1].position))
                    {
                        CoinsManager.Instance.SpawnCoin(points[points.Length - 1].position);
                    }
                }                
            }
            
            // Each call adds one marker, so _points grows by one per step unless DespawnPoint
            // removes markers.
            var point = _pointsPool.GetElement()._transform;
            point.position = points[points.Length - 1].position;
            point.GetComponent<BoxCollider>().enabled = true;
            _points.Add(point);

            _splineComputer.SetPoints(points);
    
            var res = new SplineResult[_splineComputer.iterations];
            _splineComputer.Evaluate(ref res, 0f, 1f);
            _splineComputer.Rebuild();
            _tubeGenerator.Rebuild(false);
        }

        /// <summary>
        /// Returns the X of the next point: the current section's side offset plus a jitter whose
        /// sign alternates on each call, so points zigzag around the section line. A new section
        /// starts when the per-section countdown reaches 0.
        /// </summary>
        private float getXPos()
        {
            _countPointsInSection -= 1;
            if (_countPointsInSection <= 0)
            {
                _countPointsInSection = Random.Range(_amountPointsInSectionMin, _amountPointsInSectionMax);
                
                _currentShiftExtremeSide -= 1;
                // From the centre a random side is chosen. From a side the tube goes back to the
                // centre, unless the jump countdown has run out; then it flips straight to the
                // opposite side, restarts the countdown and flags the jump for getZPos.
                switch (_currentSside)
                {
                    case 0:
                        _currentSside = Random.Range(0f, 100f) > 50f ? -1 : 1;
                        // The repeat counter isn't reset when a different side is picked, so the
                        // second match in total, not only two in a row, forces the flip.
                        if (_lastSide == _currentSside)
                        {
                            _counterRepeatSide++;
                            if (_counterRepeatSide >= 2)
                            {
                                _counterRepeatSide = 0;
                                _currentSside *= -1;
                            }
                        }
                        _lastSide = _currentSside;
                        break;
                    case -1:
                    case 1:
                        if (_currentShiftExtremeSide <= 0)
                        {
                            _currentSside *= -1;
                            _lastSide = _currentSside;
                            _currentShiftExtremeSide = Random.Range(_shiftExtremeSideMin, _shiftExtremeSideMax);
                            _shiftExtremeSide = true;
                        }
                        else
                        {
                            _currentSside = 0;
                        }
                        break;
                }
            
                // Every _multipleShiftXSideFactorIncreaseEveryStep sections both width bonuses
                // grow by their step until they reach their caps. Because each cap is checked
                // before adding, the last step can pass it by less than one step; with step 0.02
                // and cap 0.5 growth stops after about 25 increases.
                _multipleShiftXSideFactorIncreaseStep += 1;
                if (_multipleShiftXSideFactorIncreaseStep >= _multipleShiftXSideFactorIncreaseEveryStep)
                {
                    _multipleShiftXSideFactorIncreaseStep = 0;
                    if (_currentMultipleShiftXSideFactorMin < _multipleShiftXSideFactorForMinMax)
                    {
                        _currentMultipleShiftXSideFactorMin += _multipleShiftXSideFactorForMin;
                    }
                    if (_currentMultipleShiftXSideFactorMax < _multipleShiftXSideFactorForMaxMax)
                    {
                        _currentMultipleShiftXSideFactorMax += _multipleShiftXSideFactorForMax;
                    }
                }

                // Example: widths 0.5 to 1.0, bonuses of 0.04 and side -1 give an offset drawn
                // between -0.54 and -1.04; in the centre state the offset is 0.
                _currentShiftSide = _currentSside * Random.Range(_shiftXSideMin + _currentMultipleShiftXSideFactorMin, _shiftXSideMax + _currentMultipleShiftXSideFactorMax);
                _currentSideValue = !_currentSideValue;
            }
        
            var posX = _currentShiftSide;

            // Unlike the side-width bonuses, the jitter bonuses grow per point rather than per
            // section.
            _multipleFactorIncreaseStep += 1;
            if (_multipleFactorIncreaseStep >= _multipleFactorIncreaseEveryStep)
            {
                _multipleFactorIncreaseStep = 0;
                if (_currentMultipleFactorForMin < _multipleFactorForMinMax)
                {
                    _currentMultipleFactorForMin += _multipleFactorForMin;
                }
                if (_currentMultipleFactorForMax < _multipleFactorForMaxMax)
                {
                    _currentMultipleFactorForMax += _multipleFactorForMax;
                }
            }

            // The sign alternates across calls, starting positive. With jitter 0.1 to 0.5, no
            // bonus and a section offset of 0.8, X falls in 0.9 to 1.3 on one call and 0.3 to 0.7
            // on the next.
            _currentShiftValue = !_currentShiftValue;
            if (_currentShiftValue)
            {
                posX += Random.Range(_shiftXPosMin + _currentMultipleFactorForMin, _shiftXPosMax + _currentMultipleFactorForMax);
            }
            else
            {
                posX += Random.Range(_shiftXPosMin + _currentMultipleFactorForMin, _shiftXPosMax + _currentMultipleFactorForMax) * -1f;
            }
        
            return posX;
        }
    
        /// <summary>
        /// Returns the forward gap to the next point. After a side jump it draws once from the
        /// integer jump range, clears the flag and skips the growth step. Otherwise the Z bonuses
        /// grow every _multipleZFactorIncreaseEveryStep points and the gap comes from the widened
        /// range, e.g. 10 and 10 with bonuses of 0.1 give 10.1.
        /// </summary>
        private float getZPos()
        {
            var posZ = 0f;

            if (_shiftExtremeSide)
            {
                _shiftExtremeSide = false;
                posZ = Random.Range(_shiftZExtremeSideMin, _shiftZExtremeSideMax);
            }
            else
            {
                _multipleZFactorIncreaseStep++;
                if (_multipleZFactorIncreaseStep >= _multipleZFactorIncreaseEveryStep)
                {
                    _multipleZFactorIncreaseStep = 0;
                    if (_currentMultipleZFactorForMin < _multipleZFactorForMinMax)
                    {
                        _currentMultipleZFactorForMin += _multipleZFactorForMin;
                    }
                    if (_currentMultipleZFactorForMax < _multipleZFactorForMaxMax)
                    {
                        _currentMultipleZFactorForMax += _multipleZFactorForMax;
                    }
                }
                posZ = Random.Range(_shiftZPosMin + _currentMultipleZFactorForMin, _shiftZPosMax + _currentMultipleZFactorForMax);
            }
            return posZ;
        }

        /// <summary>
        /// Turns off the marker's collider, returns it to the pool and drops it from _points;
        /// RegenerateTube and MoveForward turn the collider back on when the marker is reused.
        /// </summary>
        public void DespawnPoint(Transform point)
        {
            point.GetComponent<BoxCollider>().enabled = false;
            _pointsPool.FreeElement(point);
            _points.Remove(point);
        }

        public void ShowDebugData()
        {
            // Started by name so that StopCoroutine with the same name in HideDebugData can stop
            // it.
            StartCoroutine(nameof(DebugData));
        }

        public void HideDebugData()
        {
            StopCoroutine(nameof(DebugData));
            _debugDataLabel.text = string.Empty;
        }

        private IEnumerator DebugData()
        {
            var wfs = new WaitForSeconds(0.2f);
            // Every 0.2 s, until stopped, the label shows the player speed and each effective
            // range, which is the base value plus its growth bonus.
            while (true)
            {
                yield return wfs;
                _debugDataLabel.text = $"Speed: {PlayerController.Instance.Speed}\nShiftXSideMin: {_shiftXSideMin + _currentMultipleShiftXSideFactorMin}\nShiftXSideMax: {_shiftXSideMax + _currentMultipleShiftXSideFactorMax}\nShiftXPointMin: {_shiftXPosMin + _currentMultipleFactorForMin}\nShiftXPointMax: {_shiftXPosMax + _currentMultipleFactorForMax}\nShiftZPointMin: {_shiftZPosMin + _currentMultipleZFactorForMin}\nShiftZPointMax: {_shiftZPosMax + _currentMultipleZFactorForMax}";
            }
        }

        /// <summary>
        /// Copies one level's settings into the generator. Budget and reward grow linearly with the
        /// level number, e.g. 50 points plus 5 per level gives 65 at level 3. Nothing is rebuilt
        /// here; the values take effect at the next RegenerateTube and point generation.
        /// </summary>
        public void SetMainData(LevelsManager.Level levelData, int levelNumber)
        {
            _levelNumber = levelNumber;
            _levelType = (int) levelData._levelType;
            if (_levelType > 0) _specialLevel = true; else _specialLevel = false;
            _counterPointsInSpecialLevel = levelData._amountPoints + (levelData._amountPointsForEveryNextLevel * levelNumber);
            _levelReward = levelData._reward + (levelData._rewardForveryNextLevel * levelNumber);
            
            // A level already completed pays nothing, so LevelComplet goes straight to
            // LevelCompletedReset.
            if (LevelsManager.Instance.GetLevelCompleted(_levelType, _levelNumber))
            {
                _levelReward = 0;
            }
            
            _ringIsEnabled = levelData._ringIsEnabled;
            _crystalIsEnabled = levelData._crystalsEnabled;

            // These overwrite the inspector values until the next SetMainData call replaces them.
            _amountFirstCleanPointsMin = levelData._amountFirstCleanPointsMin;
            _amountFirstCleanPointsMax = levelData._amountFirstCleanPointsMax;
            _shiftXSideMin = levelData._shiftXSideMin;
            _shiftXSideMax = levelData._shiftXSideMax;
            _multipleShiftXSideFactorForMin = levelData._multipleShiftXSideFactorForMin;
            _multipleShiftXSideFactorForMinMax = levelData._multipleShiftXSideFactorForMinMax;
            _multipleShiftXSideFactorForMax = levelData._multipleShiftXSideFactorForMax;
            _multipleShiftXSideFactorForMaxMax = levelData._multipleShiftXSideFactorForMaxMax;
            _multipleShiftXSideFactorIncreaseEveryStep = levelData._multipleShiftXSideFactorIncreaseEveryStep;
            _amountPointsInSectionMin = levelData._amountPointsInSectionMin;
            _amountPointsInSectionMax = levelData._amountPointsInSectionMax;
            _shiftXPosMin = levelData._shiftXPosMin;
            _shiftXPosMax = levelData._shiftXPosMax;
            _multipleFactorForMin = levelData._multipleFactorForMin;
            _multipleFactorForMinMax = levelData._multipleFactorForMinMax;
            _multipleFactorForMax = levelData._multipleFactorForMax;
            _multipleFactorForMaxMax = levelData._multipleFactorForMaxMax;
            _multipleFactorIncreaseEveryStep = levelData._multipleFactorIncreaseEveryStep;
            _startingShiftExtremeSideMin = levelData._startingShiftExtremeSideMin;
            _startingShiftExtremeSideMax = levelData._startingShiftExtremeSideMax;
            _shiftExtremeSideMin = levelData._shiftExtremeSideMin;
            _shiftExtremeSideMax = levelData._shiftExtremeSideMax;
            _shiftZPosMin = levelData._shiftZPosMin;
            _shiftZPosMax = levelData._shiftZPosMax;
            _multipleZFactorForMin = levelData._multipleZFactorForMin;
            _multipleZFactorForMinMax = levelData._multipleZFactorForMinMax;
            _multipleZFactorForMax = levelData._multipleZFactorForMax;
            _multipleZFactorForMaxMax = levelData._multipleZFactorForMaxMax;
            _multipleZFactorIncreaseEveryStep = levelData._multipleZFactorIncreaseEveryStep;
            _shiftZExtremeSideMin = levelData._shiftZExtremeSideMin;
            _shiftZExtremeSideMax = levelData._shiftZExtremeSideMax;
        }
    }
}
