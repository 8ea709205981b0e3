/*
 * Plays named or numbered groups of UI tweens set up in the inspector, after an optional delay. A
 * caller picks a group by _name or _id, and a coroutine waits mainDelay seconds. Each entry then
 * copies its curve, style, timing and direction onto its UITweener and plays it. It can also
 * schedule a one-shot sound after that tweener's own delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;

namespace QuadaNex {
	public class GUIAnimator : MonoSingleton<GUIAnimator> {
		[LabelText("Список групп твинеров")]
		[SerializeField] List<TweenerGroup> _allTweneers;
        
        /// <summary>
        /// The name must match a group in _allTweneers, because Find returns null otherwise and
        /// reading _tweeners then throws. If several groups match, the first one is used.
        /// </summary>
        public void PlayTweenersGroup(string nameGroup, float mainDelay = 0f)
        {
            StartCoroutine(MainDelay(_allTweneers.Find(_allTweneers => _allTweneers._name == nameGroup)._tweeners, mainDelay));
        }

        public void PlayTweenersGroup(int idGroup, float mainDelay = 0f)
        {
            StartCoroutine(MainDelay(_allTweneers.Find(_allTweneers => _allTweneers._id == idGroup)._tweeners, mainDelay));
        }

        /// <summary>
        /// Tween and sound delays count from the end of this wait: a sound with _delay 0.3 and
        /// mainDelay 0.5 plays 0.8 s after the call.
        /// </summary>
        IEnumerator MainDelay(Tweener[] tweeners, float mainDelay) {
            yield return new WaitForSeconds(mainDelay);
            TweenersPlayer(tweeners);
        }

        void TweenersPlayer(Tweener[] tweeners)
        {
            foreach (Tweener tweener in tweeners)
            {
                // The tween is turned off while its settings are overwritten, then restarted by
                // Play in the chosen direction.
                tweener._tweener.enabled = false;
                tweener._tweener.animationCurve = tweener._curve;
                tweener._tweener.style = tweener._style;
                tweener._tweener.duration = tweener._duration;
                tweener._tweener.delay = tweener._delay;
                // The tween starts from the end it plays away from: factor 0 going forward and 1
                // in reverse, so each play runs the whole curve.
                tweener._tweener.tweenFactor = tweener._directionFwd == false ? 1 : 0;
                tweener._tweener.Play(tweener._directionFwd);
                // A value of -1, the default, or anything below it plays no sound.
                if(tweener._soundEffect > -1)
					StartCoroutine(PlayOneShoot(tweener._tweener.delay, tweener._soundEffect));
            }
        }
			
		IEnumerator PlayOneShoot(float delay, int numberClip) {
			yield return new WaitForSeconds(delay);
			SoundController.Instance.PlayOneShotClip(SoundController.EAudioChanel.Sounds, numberClip); 
		}
			
        [System.Serializable]
		public class TweenerGroup
		{
			[LabelText("Название группы твинеров")]
			[SuffixLabel("_name", Overlay = true)]
			public string _name;
			[LabelText("Индекс группы твинеров")]
			[SuffixLabel("_id", Overlay = true)]
			public int _id;
			[LabelText("Группа твинеров")]
			public Tweener[] _tweeners;
		}

		[System.Serializable]
		public class Tweener
		{
			[LabelText("Твиннер")]
			public UITweener _tweener;
			[HorizontalGroup("Split", 0.33f, LabelWidth = 90)]
			[BoxGroup("Split/Анимайция", showLabel: true)]
			[LabelText("Кривая")]
			public AnimationCurve _curve;
			[BoxGroup("Split/Анимайция", showLabel: true)]
			[LabelText("Стиль")]
			public UITweener.Style _style;

			[BoxGroup("Split/Время", showLabel: true)]
			[LabelText("Длина")]
			public float _duration;
			[BoxGroup("Split/Время", showLabel: true)]
			[LabelText("Задержка")]
			public float _delay;

			[BoxGroup("Split/Флаги", showLabel: true)]
			[LabelText("Направление")]
			public bool _directionFwd = true;
			[BoxGroup("Split/Флаги", showLabel: true)]
			[LabelText("Аудиоклип")]
			public int _soundEffect = -1;
		}
	}
}
