/*
 * Lays out crystals in chains from track positions that the caller offers to SpawnCoin one at a
 * time. The manager skips a random number of positions, then places a random number of crystals in
 * a row, each pushed sideways by one shift on one side, and then draws new values. Pickups go
 * through DragCoin: it either ends the game on a TakeCrystals level or counts a coin. DespawnCoin
 * then plays the shrink, fade and light effect and returns the crystal and its particle effect to
 * their pools. Effects in flight are listed so GameOver can clear them, and placed crystals are
 * listed so ResetWorld can return them. SetMainData replaces the inspector settings with a
 * level's.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuadaNex
{
    public class CoinsManager : MonoSingleton<CoinsManager>
    {
        [InfoBox("Использовать генерацию кристаллов", InfoMessageType.None)]
        [SerializeField] private bool _generateCoin;

        [InfoBox("Количество кристаллов в одной цепочке (мин / макс)", InfoMessageType.None)]
        [SerializeField] private int _chainCoinsLenghtMin = 2;
        [SerializeField] private int _chainCoinsLenghtMax = 5;

        [InfoBox("Интервал между цепочками", InfoMessageType.None)]
        [SerializeField] private int _intervalBetweenChainsCoinsMin = 2;
        [SerializeField] private int _intervalBetweenChainsCoinsMax = 5;

        [InfoBox("Смещение по Х (мин / макс)", InfoMessageType.None)]
        [SerializeField] private float _shiftXCoinsMin = 0.3f;
        [SerializeField] private float _shiftXCoinsMax = 0.5f;

        [InfoBox("Количество повторений смещения в одну сторону", InfoMessageType.None)]
        [SerializeField] private int _shiftSideCoinsMax = 2;

        /// <summary>
        /// Chain state: crystals left in the current chain, positions still to skip, this chain's
        /// sideways shift, and how many chains in a row have repeated a side.
        /// </summary>
        private int _currentChain;
        private int _currentInterval;
        private float _currentShiftXCoins;
        private int _counterShiftSide;

        /// <summary>
        /// _currentSide is 1 or -1. _oldSide starts at 0, so the first redraw never counts as a
        /// repeat.
        /// </summary>
        private int _currentSide;
        private int _oldSide;

        [InfoBox("Количество повторений смещения в одну сторону", InfoMessageType.None)]
        [SerializeField] private TweenColor _lightTweenColor;

        private Pool _collectCrystalParticlesPool;
        private List<Transform> _collecTransforms;

        private Pool _brokenCrystalParticlesPool;
        private List<Transform> _brokenTransforms;

        private List<GameObject> _crystals;

        private Pool _coinsPool;

        private bool _specialLevel;
        /// <summary>
        /// Set by SetMainData; DragCoin reads it to decide whether a pickup ends the game.
        /// </summary>
        private ELevelType _levelType;

        private void Start()
        {
            _coinsPool = PoolCollection.GetPool(EPools.Crystal);
            _crystals = new List<GameObject>();
            _collecTransforms = new List<Transform>();
            _brokenTransforms = new List<Transform>();

            _collectCrystalParticlesPool = PoolCollection.GetPool(EPools.CrystalCollectParticles);
            _brokenCrystalParticlesPool = PoolCollection.GetPool(EPools.CrystalBrokenParticles);

            // Unity's integer Random.Range excludes its maximum, so with the defaults a chain
            // holds 2 to 4 crystals and a gap skips 2 to 4 positions. The float overload used for
            // the shift includes both ends.
            _currentChain = Random.Range(_chainCoinsLenghtMin, _chainCoinsLenghtMax);
            _currentInterval = Random.Range(_intervalBetweenChainsCoinsMin, _intervalBetweenChainsCoinsMax);
            _currentShiftXCoins = Random.Range(_shiftXCoinsMin, _shiftXCoinsMax);
            // The side is a roughly even toss between +1 and -1.
            _currentSide = (Random.Range(0f, 100f) > 50f) ? 1 : -1;
        }

        /// <summary>
        /// Clears and returns every active particle effect, and stops the pickup and hide
        /// coroutines, so none of them frees later what this frees now or ResetWorld frees. The
        /// side-repeat counter is reset whatever _generateCoin is.
        /// </summary>
        public void GameOver()
        {
            _counterShiftSide = 0;

            if(_generateCoin)
            {
                StopAllCoroutines();

                foreach (Transform particle in _collecTransforms)
                {
                    particle.GetComponent<ParticleSystem>().Clear();
                    _collectCrystalParticlesPool.FreeElement(particle, true);
                }
                _collecTransforms.Clear();

                foreach (Transform particle in _brokenTransforms)
                {
                    particle.GetComponent<ParticleSystem>().Clear();
                    _brokenCrystalParticlesPool.FreeElement(particle, true);
                }
                _brokenTransforms.Clear();
            }
        }

        /// <summary>
        /// Fresh chain length, gap and shift are drawn here. The side, previous side and repeat
        /// count carry over.
        /// </summary>
        public void ResetWorld()
        {
            if(_generateCoin)
            {
                _currentChain = Random.Range(_chainCoinsLenghtMin, _chainCoinsLenghtMax);
                _currentInterval = Random.Range(_intervalBetweenChainsCoinsMin, _intervalBetweenChainsCoinsMax);
                _currentShiftXCoins = Random.Range(_shiftXCoinsMin, _shiftXCoinsMax);

                foreach (GameObject cry in _crystals)
                {
                    cry.transform.GetChild(1).GetComponent<BoxCollider>().enabled = true;
                    cry.transform.GetChild(2).GetComponent<BoxCollider>().enabled = true;

                    _coinsPool.FreeElement(cry.transform, true);
                }
                _crystals.Clear();
            }
        }

        /// <summary>
        /// Both colliders go off at once so the crystal takes no further hits, and the crystal goes
        /// back to the pool two seconds later. With generation off, nothing happens.
        /// </summary>
        public void HideCoin(GameObject crystal)
        {
            if(_generateCoin)
            {
                StartCoroutine(HideCoinCoroutine(crystal));

                crystal.transform.GetChild(1).GetComponent<BoxCollider>().enabled = false;
                crystal.transform.GetChild(2).GetComponent<BoxCollider>().enabled = false;
            }
        }

         
        private IEnumerator HideCoinCoroutine(GameObject crystal)
        {
            yield return new WaitForSeconds(2f);
            // Looks the crystal up in _crystals by its GameObject and frees that entry's
            // transform.
            _coinsPool.FreeElement(_crystals.Find(_crystals => _crystals.gameObject == crystal).transform, true);            
        }

        public bool SpawnCoin(Vector3 position)
        {
            if (!_generateCoin)
            {
                return false;
            }

            // With _currentInterval at 2, the first two calls only count down and return false,
            // and the third call places a crystal.
            if (_currentInterval > 0)
            {
                _currentInterval--;
                return false;
            }
            else
            {
                Transform coin =_coinsPool.GetElement()._transform;

                // Only x is shifted. With a shift of 0.4 and side -1, the crystal sits 0.4 to the
                // negative side of the given position.
                coin.position = position + new Vector3(_currentShiftXCoins * _currentSide, 0, 0);

                // Children 1 and 2 carry the colliders. They are switched on here because HideCoin
                // and DragCoin switch them off on crystals that can come back from the pool.
                coin.transform.GetChild(1).GetComponent<BoxCollider>().enabled = true;
                coin.transform.GetChild(2).GetComponent<BoxCollider>().enabled = true;
                // A reused crystal's model is back at full scale and colour after its pickup's
                // shrink and fade.
                coin.GetChild(0).GetComponent<TweenScale>().ResetToBeginning();
                coin.GetChild(0).GetComponent<TweenColor>().ResetToBeginning();

                _crystals.Add(coin.gameObject);

                // With _currentChain at 3, the third placed crystal brings it to 0 and triggers a
                // fresh draw of length, gap, shift and side for the next chain.
                _currentChain--;

                if (_currentChain <= 0)
                {
                    _currentChain = Random.Range(_chainCoinsLenghtMin, _chainCoinsLenghtMax);
                    _currentInterval = Random.Range(_intervalBetweenChainsCoinsMin, _intervalBetweenChainsCoinsMax);
                    _currentShiftXCoins = Random.Range(_shiftXCoinsMin, _shiftXCoinsMax);

                    _currentSide = (Random.Range(0f, 100f) > 50f) ? 1 : -1;

                    // Side repeats are capped. With _shiftSideCoinsMax at 2, if side 1 is drawn
                    // again twice in a row, the counter reaches 2 and is reset, and the loop
                    // redraws until it gets -1. Both values are ±1 at this point, so the loop ends
                    // as soon as the other side comes up.
                    if (_currentSide == _oldSide)
                    {
                        _counterShiftSide++;
                        if (_counterShiftSide >= _shiftSideCoinsMax)
                        {
                            _counterShiftSide = 0;
                            do
                            {
                                _currentSide = (Random.Range(0f, 100f) > 50f) ? 1 : -1;
                            } while (_currentSide == _oldSide);
                        }
                    }
                    else
                    {
                        _counterShiftSide = 0;
                    }

                    _oldSide = _currentSide;
                }

                // True means a crystal was placed at this position.
                return true;
            }
        }

        /// <summary>
        /// The colliders go off first so the picked crystal raises no further contacts. On a
        /// TakeCrystals level the game ends through WorldManager with no sound, coin or particles.
        /// Otherwise the pickup plays clip 2 on the sound channel, adds one coin and despawns with
        /// particles.
        /// </summary>
        public void DragCoin(GameObject crystal)
        {
            crystal.transform.GetChild(1).GetComponent<BoxCollider>().enabled = false;
            crystal.transform.GetChild(2).GetComponent<BoxCollider>().enabled = false;

            if (_levelType == ELevelType.TakeCrystals)
            {
                StartCoroutine(DespawnCoin(crystal.transform, false));

                MonoSingleton<WorldManager>.Instance.GameOver();
            }
            else
            {
                MonoSingleton<SoundController>.Instance.PlayOneShotClip(SoundController.EAudioChanel.Sounds, 2);
                MonoSingleton<GUIController>.Instance.UpdateCoins(1);
                StartCoroutine(DespawnCoin(crystal.transform, true));
            }
        }

        private IEnumerator DespawnCoin(Transform crystal, bool useParticles)
        {
            // An effect is taken for both kinds of pickup. It is listed in _collecTransforms so
            // GameOver can clear and return it if the game ends first.
            Transform particles = _collectCrystalParticlesPool.GetElement()._transform;
            _collecTransforms.Add(particles);
            ParticleSystem ps = particles.GetComponent<ParticleSystem>();

            // Stopping and clearing before the move keeps leftover particles from the effect's
            // last use from showing at the new spot.
            if (useParticles)
            {
                ps.Stop();
                ps.Clear();
            }            

            particles.position = crystal.transform.GetChild(0).position;
            // Parenting to the player makes the effect travel with the player.
            particles.parent = MonoSingleton<PlayerController>.Instance.transform;

            // Play is held until the end of the frame, after the new position and parent are set.
            yield return new WaitForEndOfFrame();

            if (useParticles)
            {
                ps.Play();
            }

            // The model is set to its full scale before the scale and colour tweens restart from
            // factor 0.
            crystal.GetChild(0).localScale = new Vector3(9.709073f, 9.709073f, 9.709073f);
            crystal.GetChild(0).GetComponent<TweenScale>().tweenFactor = 0;
            crystal.GetChild(0).GetComponent<TweenScale>().PlayForward();
            crystal.GetChild(0).GetComponent<TweenColor>().tweenFactor = 0;
            crystal.GetChild(0).GetComponent<TweenColor>().PlayForward();

            // The light's colour tween gets the same duration as the model's scale tween, so the
            // two finish together.
            _lightTweenColor.duration = crystal.GetChild(0).GetComponent<TweenScale>().duration;
            _lightTweenColor.ResetToBeginning();
            _lightTweenColor.PlayForward();

            // The crystal is freed two seconds plus the light tween's duration after the effect
            // starts.
            yield return new WaitForSeconds(_lightTweenColor.duration);

            yield return new WaitForSeconds(2);
            // The crystal is pooled once its shrink and fade have played.
            _coinsPool.FreeElement(_crystals.Find(_crystals => _crystals.gameObject == crystal.gameObject).transform, true);
            ps.Stop();
            ps.Clear();

            // The effect is removed from the list before it is returned, so GameOver will not free
            // it a second time.
            _collecTransforms.Remove(particles);
            particles.parent = null;
            _collectCrystalParticlesPool.FreeElement(particles, true);
        }

        /// <summary>
        /// Copies a level's layout settings over the inspector values. The running chain keeps its
        /// drawn length, gap and shift until ResetWorld or the end of the chain draws new ones.
        /// </summary>
        public void SetMainData(LevelsManager.Level levelData)
        {
            _specialLevel = true;
            _levelType = levelData._levelType;
            _chainCoinsLenghtMin = levelData._chainCoinsLenghtMin;
            _chainCoinsLenghtMax = levelData._chainCoinsLenghtMax;
            _intervalBetweenChainsCoinsMin = levelData._intervalBetweenChainsCoinsMin;
            _intervalBetweenChainsCoinsMax = levelData._intervalBetweenChainsCoinsMax;
            _shiftXCoinsMin = levelData._shiftXCoinsMin;
            _shiftXCoinsMax = levelData._shiftXCoinsMax;

            _shiftSideCoinsMax = levelData._shiftSideCoinsMax;
        }
    }
}
