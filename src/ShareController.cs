/*
 * Captures the screen into a texture and passes it to a native Android share, with tweened share
 * panels shown around it. Start finds the panel's tweens by child index, then after half a second
 * creates a screen-sized texture and sizes the preview to the screen's aspect. ShowShare saves the
 * game state, pauses a running game and stores the callback. It then takes one of three paths: a
 * fast share that captures then shares, a plain panel that shares after 0.5 s, or a reward panel
 * whose RunNativeShareReward shares. HideShare and HideShareReward restore the state and call the
 * callback once, with false or true.
 */
using System.Collections;
using System;
using Object = System.Object;
using Sirenix.OdinInspector;
using UnityEngine;

namespace QuadaNex
{
    public class ShareController : MonoSingleton<ShareController>
    {
        /// <summary>
        /// Receives true only from HideShareReward and false from HideShare.
        /// </summary>
        public delegate void Callback(bool reward);

        [SerializeField] private UIPanel _sharePanel;

        private TweenScale _closeButtonTweenScale;
        private TweenScale _shareButtonTweenScale;
        private TweenScale _shareRewardButtonTweenScale;
        private TweenScale _shareTextureTweenScale;

        private UIWidget _spinnerwiWidget;

        [SerializeField]private UITexture _shareTexture;

        /// <summary>
        /// Set by every share; only read to log when the app resumes.
        /// </summary>
        private bool _shareIsOn;

        private Callback _callback;

        /// <summary>
        /// Passed to the native share, then reset to true, so a false value from ShowShare lasts
        /// for one share.
        /// </summary>
        private bool _hiScores;

        private EGameState _lastGameState;

        [SerializeField]
        private Texture2D shareTexture;

        [SerializeField]
        private GameObject[] _showObjects; 

        [SerializeField]
        private GameObject[] _hiddenObjects;

        [SerializeField]
        private GameObject[] _hiScoresObjects;

        void Start()
        {
            // Lookups rely on fixed child positions 1 to 5 of the share panel; reordering that
            // hierarchy breaks them.
            _closeButtonTweenScale = _sharePanel.transform.GetChild(1).GetChild(0).GetComponent<TweenScale>();
            _shareTextureTweenScale = _sharePanel.transform.GetChild(2).GetComponent<TweenScale>();
            _shareButtonTweenScale = _sharePanel.transform.GetChild(3).GetComponent<TweenScale>();
            _shareRewardButtonTweenScale = _sharePanel.transform.GetChild(4).GetComponent<TweenScale>();

            // Kept as a UIWidget because only its alpha is changed.
            _spinnerwiWidget = _sharePanel.transform.GetChild(5).GetComponent<UISprite>();

            StartCoroutine(Postinitialize());
        }

        private IEnumerator Postinitialize()
        {
            yield return new WaitForSeconds(0.5f);

            // Same size as the screen, so ReadPixels of the full screen fits the texture exactly.
            shareTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            _shareTexture.mainTexture = shareTexture;
            float texHeight = shareTexture.height;

            // texHeight is a float so the ratio is not integer division; for example a 1080x1920
            // screen and preview height 400 gives width 400 × 0.5625 = 225.
            _shareTexture.width = (int)(_shareTexture.height * (shareTexture.width / texHeight));

            // The show objects stay active for one rendered frame and are then switched off.
            foreach (var t in _showObjects)
            {
                t.SetActive(true);
            }

            yield return new WaitForEndOfFrame();

            foreach (var t in _showObjects)
            {
                t.SetActive(false);
            }

        }

        public void ShowShare(Callback callback, bool fastShare = false,  bool hiScores = true, bool reward = false)
        {
            // Saved before pausing, so hiding the share restores Game rather than Pause.
            _lastGameState = GameController.Instance.GameState;     

            if (GameController.Instance.GameState == EGameState.Game)
            {
                GameController.Instance.GameState = EGameState.Pause;
            }

            _hiScores = hiScores;
            _callback = callback;

            if (fastShare)
            {
                StartCoroutine(ShareTextureGenerate(true));
            }
            else
            {
                if (!reward)
                {
                    StartCoroutine(ShowShareAction());
                }
                else
                {
                    StartCoroutine(ShowShareReward());
                }
            }
        }

        /// <summary>
        /// Swaps the hidden and shown objects and picks hi-score entry 0 for a record or 1
        /// otherwise, so _hiScoresObjects needs at least two entries. After the frame is rendered
        /// it copies the screen into the texture and restores the objects.
        /// </summary>
        private IEnumerator ChangeTextureDataCoroutine(bool shareImmediately = false)
        {
            foreach (var t in _hiddenObjects)
            {
                t.SetActive(false);
            }

            foreach (var t in _showObjects)
            {
                t.SetActive(true);
            }

            if (GUIController.Instance.IsRecord)
            {
                _hiScoresObjects[0].SetActive(true);
                _hiScoresObjects[1].SetActive(false);
            }
            else
            {
                _hiScoresObjects[1].SetActive(true);
                _hiScoresObjects[0].SetActive(false); 
            }

            // ReadPixels must run after rendering finishes so it copies the frame with the swapped
            // layout.
            yield return new WaitForEndOfFrame();

            shareTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            shareTexture.Apply();

            foreach (var t in _hiddenObjects)
            {
                t.SetActive(true);
            }

            foreach (var t in _showObjects)
            {
                t.SetActive(false);
            }

            if (shareImmediately)
            {
                StartCoroutine(ShowShareAction());
            }
        }

        private IEnumerator ShareTextureGenerate(bool shareImmediately = false)
        {
            yield return new WaitForEndOfFrame();

            shareTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

            // Waits 15 frames between reading the pixels and uploading them with Apply.
            for (int i = 0; i < 15; i++)
            {
                yield return null;
            }

            shareTexture.Apply();

            if (shareImmediately)
            {
                StartCoroutine(ShowShareAction());
            }
        }

        private IEnumerator ShowShareAction()
        {
            GUIAnimator.Instance.PlayTweenersGroup("ShareShow");

            // Half a second after the show tweens start, the native share opens.
            yield return new WaitForSeconds(0.5f);

            NativeShare();
        }

        private IEnumerator ShowShareReward()
        {
            // Child 0 is shown and child 1 hidden here; ShowShareRewardAction reverses this.
            _shareRewardButtonTweenScale.transform.GetChild(0).gameObject.SetActive(true);
            _shareRewardButtonTweenScale.transform.GetChild(1).gameObject.SetActive(false);

            GUIAnimator.Instance.PlayTweenersGroup("ShareRewardShow");
            
            // Waits for the texture tween plus 0.1 s; nothing runs after the wait.
            yield return new WaitForSeconds(_shareTextureTweenScale.duration + 0.1f);
        }

        public void RunNativeShareReward()
        {
            StartCoroutine(ShowShareRewardAction());
        }

        private IEnumerator ShowShareRewardAction()
        {
            // Zero scale hides the close and reward buttons while the share runs.
            _closeButtonTweenScale.value = Vector3.zero;
            _shareRewardButtonTweenScale.value = Vector3.zero;

            _shareRewardButtonTweenScale.transform.GetChild(0).gameObject.SetActive(false);
            _shareRewardButtonTweenScale.transform.GetChild(1).gameObject.SetActive(true);

            NativeShare();

            // The spinner shows for 3 seconds, then the reward button's tween replays from its
            // start.
            _spinnerwiWidget.alpha = 1f;

            yield return new WaitForSeconds(3f);

            _shareRewardButtonTweenScale.tweenFactor = 0;
            _shareRewardButtonTweenScale.PlayForward();
            _spinnerwiWidget.alpha = 0f;
        }

        public void HideShare()
        {
            GUIAnimator.Instance.PlayTweenersGroup("ShareHide");

            // Restores the state saved in ShowShare, unpausing a game that was running.
            GameController.Instance.GameState = _lastGameState;


            if (_callback != null)
            {
                _callback(false);
                // Cleared so each ShowShare's callback runs at most once.
                _callback = null;
            }
        }

        public void HideShareReward()
        {
            GUIAnimator.Instance.PlayTweenersGroup("ShareRewardHide");

            GameController.Instance.GameState = _lastGameState;

            if (_callback != null)
            {
                _callback(true);
                _callback = null;
            }
        }

        public void HideShareMenu()
        {
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // Only logs when the app resumes after a share has started.
            if (!pauseStatus && _shareIsOn)
            {
                Debug.Log("Return from share");
            }
        }

        public void RunNativeShare()
        {
            NativeShare();
        }

        private void NativeShare()
        {
            _shareIsOn = true;
            NativeAndroid.Instance.ShareMedia(shareTexture, _hiScores);

            _hiScores = true;
        }

        public void ChangeTextureData()
        {
            // Public entry that recaptures the texture without sharing.
            StartCoroutine(ChangeTextureDataCoroutine(false));
        }
    }
}
