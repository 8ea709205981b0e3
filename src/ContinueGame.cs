/*
 * Runs the offer to continue after game over in exchange for a rewarded video. CheckContinue
 * decides whether the offer applies. ShowPanel starts a countdown that closes the offer through
 * CloseNoContinue unless it is stopped first. ShowVideoReward stops the countdown and either plays
 * the video, whose result arrives in AfterShowVideo, or shows a not-ready notice and closes. A
 * full view continues the game through GUIController, while an unfinished one shows a notice for
 * three seconds and then closes.
 */
using System.Collections;
using UnityEngine;

namespace QuadaNex
{
    public class ContinueGame : MonoSingleton<ContinueGame>
    {
        [Sirenix.OdinInspector.FoldoutGroup("Настройки продолжения за видео")]
        [Sirenix.OdinInspector.InfoBox("Использовать продолжение")]
        [SerializeField]
        private bool _useContinue = true;

        [Sirenix.OdinInspector.FoldoutGroup("Настройки продолжения за видео")]
        [Sirenix.OdinInspector.InfoBox("Минимальное количество очков для полдолжения")]
        [SerializeField]
        private int _scoresForContinue = 10;

        [Sirenix.OdinInspector.FoldoutGroup("Настройки продолжения за видео")]
        [Sirenix.OdinInspector.InfoBox("Количество циклов отсчёта")]
        [SerializeField]
        private int _cycles = 3;

        [Sirenix.OdinInspector.FoldoutGroup("Настройки продолжения за видео")]
        [Sirenix.OdinInspector.InfoBox("Продолжительность одного отсчёта")]
        [SerializeField]
        private float _duration = 2.0f;

        [Sirenix.OdinInspector.FoldoutGroup("Настройки продолжения за видео")]
        [Sirenix.OdinInspector.InfoBox("Твинальфа видео не досмотрено")]
        [SerializeField]
        private TweenAlpha _widgetNoResult;

        [Sirenix.OdinInspector.FoldoutGroup("Настройки продолжения за видео")]
        [Sirenix.OdinInspector.InfoBox("Твинальфа видео не готово")]
        [SerializeField]
        private TweenAlpha _videoNotReady;

        [Sirenix.OdinInspector.FoldoutGroup("Настройки продолжения за видео")]
        [Sirenix.OdinInspector.InfoBox("Лейбл счётчика")]
        [SerializeField]
        private UILabel _counterLabel;

        [Sirenix.OdinInspector.FoldoutGroup("Настройки продолжения за видео")]
        [Sirenix.OdinInspector.InfoBox("Твинер кругляшка счётчика")]
        [SerializeField]
        private TweenFill _counterSprite;

        private int _cyclesCounter;

        private bool _videoInView;


        public bool CheckContinue()
        {
            // Both conditions must hold: the score must be at least _scoresForContinue (10 by
            // default) and a rewarded video must be ready. A score of 9 returns false without
            // asking AdsController.
            if (MonoSingleton<GUIController>.Instance.Scores < _scoresForContinue)
                return false;

            return MonoSingleton<AdsController>.Instance.CheckVideoReward();
        }

        public void ShowPanel(float delay)
        {
            // The coroutine is started by name rather than by IEnumerator, so StopCounter can stop
            // it with StopCoroutine and the same string. The delay is passed as its single
            // argument.
            StartCoroutine("CounterCoroutine", delay);
        }

        public void CloseNoContinue()
        {
            // The countdown is stopped first, so a running timer cannot call this method again
            // later.
            StopCounter();

            MonoSingleton<GUIController>.Instance.CloseContinueAfterGameover();
        }

        private IEnumerator CounterCoroutine(float delay = 0.01f)
        {
            yield return new WaitForSeconds(delay);
            _cyclesCounter = _cycles;
            _counterLabel.text = _cyclesCounter.ToString();
            // Example with the defaults: 3 cycles of 2 s give the fill a 6 s duration. The label
            // then shows 3, 2 and 1 for 2.05 s each, so the close comes about 6.15 s after the
            // delay, just after the fill ends.
            _counterSprite.duration = _duration * _cyclesCounter;
            _counterSprite.ResetToBeginning();
            _counterSprite.PlayForward();

            while (_cyclesCounter > 0)
            {
                _counterLabel.text = _cyclesCounter.ToString();
                // Each step waits slightly longer than _duration, so the loop ends after the fill
                // tween's total time.
                yield return new WaitForSeconds(_duration + 0.05f);
                _cyclesCounter--;
            }

            _counterLabel.text = string.Empty;

            // Reaching this line means no video was chosen before the count ran out, so the offer
            // closes.
            CloseNoContinue();
        }

        public void StopCounter()
        {
            StopCoroutine("CounterCoroutine");
        }

        public void ShowVideoReward()
        {
            // The countdown is stopped so it cannot close the panel while the video plays or after
            // the choice has been made.
            StopCounter();

            // Readiness is checked again because it may have changed since CheckContinue ran.
            if (MonoSingleton<AdsController>.Instance.CheckVideoReward())
            {
                MonoSingleton<AdsController>.Instance.ShowVideoReward(AfterShowVideo);
            }
            else
            {
                _videoNotReady.ResetToBeginning();
                _videoNotReady.PlayForward();

                CloseNoContinue();
            }
        }

        public void AfterShowVideo(bool reward)
        {
            // This is the AdsController callback; true means the video earned the reward.
            if (reward)
                MonoSingleton<GUIController>.Instance.ContinueAfterGameover();
            else
                StartCoroutine(AfterVideoIncomplete());
        }

        private IEnumerator AfterVideoIncomplete()
        {
            // The notice is shown for 2.5 s and faded back over 0.5 s, and then the offer closes
            // as if it had been declined.
            _widgetNoResult.PlayForward();
            yield return new WaitForSeconds(2.5f);
            _widgetNoResult.PlayReverse();
            yield return new WaitForSeconds(0.5f);
            _videoInView = false;            

            CloseNoContinue();
        }
    }
}
