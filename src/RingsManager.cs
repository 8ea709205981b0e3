using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// Places ring chains along the track and scores the rings the player takes: the combo
    /// raises each ring's score up to a cap, and the rings grow with the player's ring.
    /// </summary>
    public class RingsManager : MonoSingleton<RingsManager>
    {
        /// <summary>
        /// Set by PlayerController when the tutorial stops the run; the next ring taken ends it.
        /// </summary>
        public bool _tutorial;

        [SerializeField] private int _soundRingCollect;

        private int _chainRingsLenghtMin;
        private int _chainRingsLenghtMax;
        private int _distanceBetweenRingsInChain;
        private int _intervalBetweenChainsRingsMin;
        private int _intervalBetweenChainsRingsMax;
        private int _scoreFirstRing;
        private int _scoresPerRing;
        private int _comboRingsMaximal;
        private float _initialSizeRings;
        private float _scaleFactor;
        private float _scaleFactorMax;
        private ELevelType _levelType;

        private int _currentChain;
        private int _currentInterval;
        private int _currentDistance;
        private int _currentCombo;
        private float _currentSize;

        private Pool _ringsPool;
        private readonly List<Transform> _rings = new List<Transform>();

        private void Start()
        {
            _ringsPool = PoolCollection.GetPool(EPools.Ring);
        }

        /// <summary>
        /// Takes the level's ring settings and rolls the first chain.
        /// </summary>
        public void SetMainData(LevelsManager.Level levelData)
        {
            _levelType = levelData._levelType;
            _chainRingsLenghtMin = levelData._chainRingsLenghtMin;
            _chainRingsLenghtMax = levelData._chainRingsLenghtMax;
            _distanceBetweenRingsInChain = levelData._distanceBetweenRingsInChain;
            _intervalBetweenChainsRingsMin = levelData._intervalBetweenChainsRingsMin;
            _intervalBetweenChainsRingsMax = levelData._intervalBetweenChainsRingsMax;
            _scoreFirstRing = levelData._scoreFirstRing;
            _scoresPerRing = levelData._scoresPerRing;
            _comboRingsMaximal = levelData._comboRingsMaximal;
            _initialSizeRings = levelData._initialSizeRings;
            _scaleFactor = levelData._scaleFactor;
            _scaleFactorMax = levelData._scaleFactorMax;

            GameOver();
            RollChain();
        }

        /// <summary>
        /// Called once per track point, before a crystal is tried there. Gap points count down
        /// first; then a ring goes on every _distanceBetweenRingsInChain-th point until the chain
        /// is laid. True only where a ring was placed.
        /// </summary>
        public bool SpawnRing(Vector3 position)
        {
            if (_currentInterval > 0)
            {
                _currentInterval--;
                return false;
            }

            if (_currentDistance > 0)
            {
                _currentDistance--;
                return false;
            }

            Transform ring = _ringsPool.GetElement()._transform;
            ring.position = position;
            ring.localScale = Vector3.one * _currentSize;
            SetColliders(ring, true);
            _rings.Add(ring);

            _currentChain--;
            if (_currentChain <= 0)
            {
                RollChain();
            }
            else
            {
                _currentDistance = _distanceBetweenRingsInChain - 1;
            }

            return true;
        }

        /// <summary>
        /// The player went through the ring. Ring n of a combo scores the first-ring score plus
        /// n - 1 steps, counting no further than the combo cap.
        /// </summary>
        public void DragRing(GameObject ring)
        {
            _currentCombo++;
            int score = _scoreFirstRing + _scoresPerRing * (Mathf.Clamp(_currentCombo, 1, _comboRingsMaximal) - 1);

            // Only the endless mode keeps records.
            MonoSingleton<GUIController>.Instance.AddScore(score, _levelType == ELevelType.Simple);
            MonoSingleton<GUIController>.Instance.UpdateMultiplier(score);
            MonoSingleton<SoundController>.Instance.PlayOneShotClip(SoundController.EAudioChanel.Sounds, _soundRingCollect);

            HideRing(ring, true);

            if (_tutorial)
            {
                _tutorial = false;
                SavingData.SetData("Tutorial", 0);
                MonoSingleton<GUIController>.Instance.CloseTutorial();
            }
        }

        /// <summary>
        /// Colliders go off and the ring leaves the track's list at once; it returns to the pool
        /// after its effect. A broken ring ends the combo, and new rings are placed at the initial
        /// size again.
        /// </summary>
        public void HideRing(GameObject ring, bool collected)
        {
            SetColliders(ring.transform, false);
            _rings.Remove(ring.transform);

            if (!collected)
            {
                _currentCombo = 0;
                _currentSize = _initialSizeRings;
            }

            StartCoroutine(HideRingCoroutine(ring.transform));
        }

        private IEnumerator HideRingCoroutine(Transform ring)
        {
            var effect = ring.GetChild(0).GetComponent<TweenScale>();
            effect.ResetToBeginning();
            effect.PlayForward();

            yield return new WaitForSeconds(effect.duration);

            effect.enabled = false;
            effect.ResetToBeginning();
            _ringsPool.FreeElement(ring, true);
        }

        /// <summary>
        /// The rings still ahead of the player grow one step, up to the max size.
        /// </summary>
        public void ResizeUpperRings()
        {
            _currentSize = Mathf.Min(_currentSize + _scaleFactor, _scaleFactorMax);
            float playerZ = MonoSingleton<PlayerController>.Instance.transform.position.z;

            foreach (var ring in _rings)
            {
                if (ring.position.z > playerZ)
                {
                    ring.localScale = Vector3.one * _currentSize;
                }
            }
        }

        /// <summary>
        /// The nearest ring ahead of the player that is still to be taken, or null.
        /// </summary>
        public Transform GetFirstRing()
        {
            float playerZ = MonoSingleton<PlayerController>.Instance.transform.position.z;
            Transform first = null;

            foreach (var ring in _rings)
            {
                if (ring.position.z > playerZ && (first == null || ring.position.z < first.position.z))
                {
                    first = ring;
                }
            }
            return first;
        }

        public void GameOver()
        {
            _currentCombo = 0;
            _currentSize = _initialSizeRings;
        }

        public void ResetWorld()
        {
            foreach (var ring in _rings)
            {
                _ringsPool.FreeElement(ring, true);
            }
            _rings.Clear();

            RollChain();
        }

        private void RollChain()
        {
            _currentChain = Random.Range(_chainRingsLenghtMin, _chainRingsLenghtMax);
            _currentInterval = Random.Range(_intervalBetweenChainsRingsMin, _intervalBetweenChainsRingsMax);
            _currentDistance = 0;
        }

        /// <summary>
        /// Child 1 is the hole (RingCollect) and child 2 the rim (RingBroken).
        /// </summary>
        private void SetColliders(Transform ring, bool enabled)
        {
            ring.GetChild(1).GetComponent<BoxCollider>().enabled = enabled;
            ring.GetChild(2).GetComponent<BoxCollider>().enabled = enabled;
        }
    }
}
