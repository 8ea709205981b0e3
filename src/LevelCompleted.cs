/*
 * Plays the level-complete reward. A cup appears with a sound and an animation, then gives way to
 * a coin burst from GUICoinsManager worth the given reward. When the coins finish, the screen
 * hides and WorldManager resets the level.
 */
using System.Collections;
using UnityEngine;

namespace QuadaNex
{
    public class LevelCompleted : MonoSingleton<LevelCompleted>
    {
        [SerializeField]
        private GameObject _cupGameObject;

        private GUIAnimator _guiAnimator;


        // Start is called before the first frame update
        private void Start()
        {
            _guiAnimator = GUIAnimator.Instance;
        }

        public void LevelComplete(int reward)
        {
            StartCoroutine(LevelCompletedReward(reward));
        }

        public IEnumerator LevelCompletedReward(int reward)
        {
            MonoSingleton<ShareController>.Instance.ChangeTextureData();

            // Waits for the end of the frame after ChangeTextureData, before the cup and the
            // animation appear.
            yield return new WaitForEndOfFrame();

            _cupGameObject.SetActive(true);

            _guiAnimator.PlayTweenersGroup("LevelCompletedShow");
            MonoSingleton<SoundController>.Instance.PlayOneShotClip(SoundController.EAudioChanel.Sounds, 22);

            yield return new WaitForSeconds(0.2f);

            yield return new WaitForSeconds(2.5f);
            MonoSingleton<SoundController>.Instance.PlayClip(4);
            yield return new WaitForSeconds(1.5f);

            _cupGameObject.SetActive(false);

            // The cup's position is read after it has been deactivated, so the coins burst from
            // the spot where it stood.
            MonoSingleton<GUICoinsManager>.Instance.CreateCrystalls(AfterLevelCompletedReward, reward, _cupGameObject.transform.position, 15);
        }

        public void AfterLevelCompletedReward()
        {
            _guiAnimator.PlayTweenersGroup("LevelCompletedHide");

            MonoSingleton<WorldManager>.Instance.LevelCompletedReset();
        }
    }
}
