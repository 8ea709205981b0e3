/*
 * Plays the coin reward animation. CreateCrystalls takes pooled GUICoin objects and scatters them
 * around a start point. One coroutine then flies them one by one into the collector, while a
 * second adds the value to the counter through GUIController in matching steps. When the burst
 * ends, the panel is hidden and the caller's callback runs. Init must run before CreateCrystalls,
 * because it fetches the counter label's tweens. Each burst passes its own list, callback and
 * per-coin shares to its coroutines, but the panel, label and tweens are shared by all bursts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuadaNex
{
    public class GUICoinsManager : MonoSingleton<GUICoinsManager>
    {
        public delegate void Callback();

        private Callback _callback;

        [Sirenix.OdinInspector.LabelText("Задник монет")]
        [Sirenix.OdinInspector.SuffixLabel("_crystallsPanel", true)]
        [SerializeField]
        private Transform _crystallsPanel;

        [Sirenix.OdinInspector.LabelText("Парент монет")]
        [Sirenix.OdinInspector.SuffixLabel("_crystallsParent", true)]
        [SerializeField]
        private Transform _crystallsParent;

        [Sirenix.OdinInspector.LabelText("Коллектор монет")]
        [Sirenix.OdinInspector.SuffixLabel("_crystallsCollector", true)]
        [SerializeField]
        private Transform _crystallsCollector;

        [Sirenix.OdinInspector.LabelText("Лейб счётчика монет")]
        [Sirenix.OdinInspector.SuffixLabel("_counterLabel", true)]
        [SerializeField]
        private UILabel _counterLabel;

        private TweenAlpha _counterTweenAlpha;
        private TweenScale _counterTweenScale;

        [Sirenix.OdinInspector.LabelText("Радиус разброса монет")]
        [Sirenix.OdinInspector.SuffixLabel("_range", true)]
        [SerializeField]
        private float _range = 500.0f;
        private float _rangeX;
        private float _rangeY;

        [Sirenix.OdinInspector.LabelText("Кривая разлёта монет")]
        [Sirenix.OdinInspector.SuffixLabel("_curveSpawn", true)]
        [SerializeField]
        private AnimationCurve _curveSpawn;

        [Sirenix.OdinInspector.LabelText("Кривая сбора монет")]
        [Sirenix.OdinInspector.SuffixLabel("_curveCollect", true)]
        [SerializeField]
        private AnimationCurve _curveCollect;

        [Sirenix.OdinInspector.LabelText("Время жизни монет мин")]
        [Sirenix.OdinInspector.SuffixLabel("_spawnDurationMin", true)]
        [SerializeField]
        private float _spawnDurationMin = 0.2f;

        [Sirenix.OdinInspector.LabelText("Время жизни монет макс")]
        [Sirenix.OdinInspector.SuffixLabel("_spawnDurationMax", true)]
        [SerializeField]
        private float _spawnDurationMax = 0.7f;

        [Sirenix.OdinInspector.LabelText("Время задержки между сбором монет")]
        [Sirenix.OdinInspector.SuffixLabel("_timerBetweenCollect", true)]
        [SerializeField]
        private float _timerBetweenCollect = 0.1f;

        [Sirenix.OdinInspector.LabelText("Список монет на поле")]
        [Sirenix.OdinInspector.SuffixLabel("_crystallsOnField", true)]
        [SerializeField]
        private List<GUICoin> _crystallsOnField;
        private GUICoin _tmpCrystall;

        private int _coinsPerCrystall;
        private int _endCoinsPerCrystall;


        /// <summary>
        /// Caches the TweenAlpha and TweenScale on the counter label. CreateCrystalls and
        /// CollectCrystalls use them without null checks.
        /// </summary>
        public override void Init()
        {
            base.Init();

            _counterTweenAlpha = _counterLabel.GetComponent<TweenAlpha>();
            _counterTweenScale = _counterLabel.GetComponent<TweenScale>();
        }

        public void CreateCrystalls(Callback callback, int value, Vector2 startPosition, int count)
        {
            _callback = callback;

            // Restores the panel scale that the end of CollectCrystalls sets to zero.
            _crystallsPanel.localScale = Vector3.one;
            _counterLabel.text = string.Format("+{0}", value);
            _counterTweenAlpha.value = 1.0f;

            // The value is split into equal integer shares plus a remainder. A value of 50 with 15
            // coins gives 3 per coin and 5 left over, so AddCoins adds 3 fifteen times and then 5,
            // 50 in total. A count of zero throws DivideByZeroException here.
            _coinsPerCrystall = value / count;
            _endCoinsPerCrystall = value - _coinsPerCrystall * count;

            _crystallsParent.position = startPosition;

            // Each burst has a list of its own, so a burst started meanwhile does not change it.
            _crystallsOnField = new List<GUICoin>();
            for (int i = 0; i < count; i++)
            {
                // Each coin comes from the GUICoin pool, and the element's _script is cast to
                // GUICoin.
                _tmpCrystall = (GUICoin)PoolCollection.GetPool(EPools.GUICoin).GetElement()._script;
                // Each target point is offset from the parent's position by a random amount
                // between -_range and _range on x and on y separately.
                _rangeX = _crystallsParent.position.x + Random.Range(-_range, _range);
                _rangeY = _crystallsParent.position.y + Random.Range(-_range, _range);
                // Each coin gets its own random travel time, between the min and max durations,
                // along the spawn curve.
                _tmpCrystall.Spawn(_crystallsParent, new Vector2(_rangeX, _rangeY), Random.Range(_spawnDurationMin, _spawnDurationMax), _curveSpawn);
                _crystallsOnField.Add(_tmpCrystall);
            }

            // The burst keeps its own callback and shares, so each caller's callback fires once.
            StartCoroutine(CollectCrystalls(_crystallsOnField, _callback, _coinsPerCrystall, _endCoinsPerCrystall));
        }

        /// <summary>
        /// Timeline: pop the counter, wait 0.6 s, and start fading the label over _spawnDurationMax
        /// + 0.5 s. Then wait _spawnDurationMax, collect the coins at _timerBetweenCollect
        /// intervals, and wait once more. Finally hide the panel and invoke the callback.
        /// </summary>
        private IEnumerator CollectCrystalls(List<GUICoin> crystallsOnField, Callback callback, int coinsPerCrystall, int endCoinsPerCrystall)
        {
            _counterTweenScale.ResetToBeginning();
            _counterTweenScale.PlayForward();

            yield return new WaitForSeconds(0.6f);

            _counterTweenAlpha.duration = _spawnDurationMax + 0.5f;
            _counterTweenAlpha.ResetToBeginning();
            _counterTweenAlpha.PlayForward();

            yield return new WaitForSeconds(_spawnDurationMax);

            GUICoin tmpCrystall = null;
            // This runs alongside the loop below, adding one share per coin at the same
            // _timerBetweenCollect rate after its own _spawnDurationMax wait.
            StartCoroutine(AddCoins(crystallsOnField.Count, coinsPerCrystall, endCoinsPerCrystall));

            // Coins whose IsCollect is set are skipped. For each remaining coin the inner pass
            // meets, the remaining coin with the greatest y is chosen, the loop waits, and that
            // coin is sent to the collector, so coins go from the top down.
            for (int j = 0; j < crystallsOnField.Count; j++)
            {
                foreach (GUICoin coin in crystallsOnField)
                {
                    if (coin.IsCollect)
                        continue;

                    tmpCrystall = coin;
                    foreach (GUICoin coin2 in crystallsOnField)
                    {
                        if (coin2.IsCollect)
                            continue;

                        if (coin2.GetPosition.y > tmpCrystall.GetPosition.y)
                        {
                            tmpCrystall = coin2;
                        }
                    }

                    yield return new WaitForSeconds(_timerBetweenCollect);
                    tmpCrystall.Collect(_crystallsCollector, _spawnDurationMax, _curveCollect);
                }
            }

            // This final wait covers the last coin's flight of _spawnDurationMax before the panel
            // is scaled to zero.
            yield return new WaitForSeconds(_spawnDurationMax + 0.5f);

            // Only this burst's list is cleared.
            crystallsOnField.Clear();
            _crystallsPanel.localScale = Vector3.zero;

            // The callback was captured when the burst started, so a later CreateCrystalls call
            // that replaces _callback does not redirect this one. A null callback throws here.
            callback.Invoke();
        }

        private IEnumerator AddCoins(int count, int coinsPerCrystall, int endCoinsPerCrystall)
        {
            yield return new WaitForSeconds(_spawnDurationMax);

            for (int i = count; i > 0; i--)
            {
                // One sound plays per coin share.
                MonoSingleton<SoundController>.Instance.PlayOneShotClip(2, 7);
                MonoSingleton<GUIController>.Instance.UpdateCoins(coinsPerCrystall);
                yield return new WaitForSeconds(_timerBetweenCollect);
            }

            MonoSingleton<GUIController>.Instance.UpdateCoins(endCoinsPerCrystall);
        }
    }
}
