/*
 * Moves a ghost along z. Spawn fixes its speed as the given speed divided by a random factor,
 * places it and starts MoveGhost. Destawn stops that coroutine and parks the ghost at 1000 on
 * every axis.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuadaNex
{
    public class GhostPlayer : MonoSingleton<GhostPlayer>
    {
        [SerializeField] private Transform _ghostTransform;
        [SerializeField] private Transform _ghostCenterTransform;

        private float _speed;

        [SerializeField] private float _speedFactorMin = 2;
        [SerializeField] private float _speedFactorMax = 3;

        // Start is called before the first frame update
        void Start()
        {

        }

        public void Spawn(float speed, float position)
        {
            // With a speed of 30 and a factor of 2.5, _speed is 12. The float Random.Range
            // includes both factor bounds.
            _speed = speed / Random.Range(_speedFactorMin, _speedFactorMax);
            _ghostTransform.position = new Vector3(0f, 0f, position);

            StartCoroutine(MoveGhost());
        }

        public void Destawn()
        {
            StopAllCoroutines();
            _ghostTransform.position = new Vector3(1000f, 1000f, 1000f);
        }

        private IEnumerator MoveGhost()
        {
            while (true)
            {
                if (MonoSingleton<GameController>.Instance.GameState == EGameState.Game || MonoSingleton<GameController>.Instance.GameState == EGameState.GameOver)
                {
                    // In Game or GameOver, each frame moves the ghost by the player's speed minus
                    // _speed, times the frame time, and never backward. A player speed of 30
                    // against 12 at 0.016 s gives 0.288.
                    float speed = (MonoSingleton<PlayerController>.Instance.Speed - _speed) * Time.deltaTime;

                    if(speed < 0)
                    {
                        speed = 0;
                    }
                    _ghostTransform.Translate(0f, 0f, speed);

                    yield return new WaitForEndOfFrame();

                    // At the end of the frame the ghost is set to the centre transform's position.
                    _ghostTransform.position = _ghostCenterTransform.position;
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }
}
