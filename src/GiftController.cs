/*
 * Hands out the gift reward, either free or for a rewarded video. Both paths end in
 * GiftRewardAction, which plays a GUI animation group and briefly shows a placeholder gift. It
 * then asks GUICoinsManager to fly the coins, and RewardGiftResult is called when the burst ends.
 * The amount is kept across sessions under the "GiftReward" key and drops by giftRewardStep after
 * each gift, staying within the min–max range. _videoInView blocks a second video request until
 * either the reward or the unfinished-video notice has been handled.
 */
using System.Collections;
using UnityEngine;

namespace QuadaNex
{
    public class GiftController : MonoSingleton<GiftController>
    {
        [SerializeField]
        private GameObject _fakeGiftFree;

        [SerializeField]
        private GameObject _fakeGiftVideo;

        [SerializeField]
        private UILabel _labelAfterPrice;

        [SerializeField]
        private TweenAlpha _widgetNoResult;

        [SerializeField]
        private TweenAlpha _videoNotReady;

        [SerializeField]
        private int giftRewardMin = 10;

        [SerializeField]
        private int giftRewardMax = 50;

        [SerializeField]
        private int giftRewardStep = 10;


        private int _giftRewardValue;

        private bool _videoInView;

        private GUICoinsManager _coinsManager;

        private GUIAnimator _guiAnimator;

        private EGameState _gameStateOnStartingGiftRewarded;


        // Start is called before the first frame update
        private void Start()
        {
            _coinsManager = MonoSingleton<GUICoinsManager>.Instance;
            _guiAnimator = MonoSingleton<GUIAnimator>.Instance;
            // The first launch starts at giftRewardMax (50 by default); later launches read the
            // stored value.
            _giftRewardValue = SavingData.GetData("GiftReward", giftRewardMax);
        }

        public void RewardGift()
        {
            MonoSingleton<AdsController>.Instance.KetchappSquareHide();

            MonoSingleton<GameController>.Instance.GameState = EGameState.Gift;
            StartCoroutine(GiftRewardAction("GiftFree", true, 0.8f));
        }

        public IEnumerator GiftRewardAction(string animation, bool free, float delay)
        {
            _guiAnimator.PlayTweenersGroup(animation);
            yield return new WaitForSeconds(delay);

            if (free)
                _fakeGiftFree.SetActive(true);
            else
                _fakeGiftVideo.SetActive(true);

            MonoSingleton<SoundController>.Instance.PlayClip(4);
            yield return new WaitForSeconds(1.5f);

            // Both placeholders are turned off, whichever one was shown.
            _fakeGiftFree.SetActive(false);

            _fakeGiftVideo.SetActive(false);

            // For either kind of gift, 15 coins carrying the current amount start from the free
            // gift placeholder's position.
            _coinsManager.CreateCrystalls(RewardGiftResult, _giftRewardValue, _fakeGiftFree.transform.position, 15);

            MonoSingleton<GUIGameOver>.Instance.ReplacePresentButtons();

            // Each awarded amount lowers the next one: with the defaults the gifts are 50, 40, 30,
            // 20 and 10, then 10 from then on.
            _giftRewardValue = Mathf.Clamp(_giftRewardValue - giftRewardStep, giftRewardMin, giftRewardMax);
            SavingData.SetData("GiftReward", _giftRewardValue);
        }

        public void RewardVideoGift()
        {
            MonoSingleton<AdsController>.Instance.KetchappSquareHide();

            if (MonoSingleton<AdsController>.Instance.CheckVideoReward())
            {
                // Blocks a second tap from starting another video while one is in view.
                if (_videoInView)
                    return;

                _videoInView = true;

                // The state at the time of the request is saved and restored in AfterVideoReward.
                _gameStateOnStartingGiftRewarded = MonoSingleton<GameController>.Instance.GameState;
                // The label shows the amount before GiftRewardAction lowers it.
                _labelAfterPrice.text = string.Format("+{0}", _giftRewardValue);
                MonoSingleton<AdsController>.Instance.ShowVideoReward(AfterVideoReward);
            }
            else
            {
                _videoNotReady.ResetToBeginning();
                _videoNotReady.PlayForward();
            }
        }

        public void AfterVideoReward(bool reward)
        {
            if (reward)
            {
                MonoSingleton<GUIGameOver>.Instance.ResetInterstetialCounter();

                MonoSingleton<GameController>.Instance.GameState = _gameStateOnStartingGiftRewarded;

                // From game over, the "GiftFree" sequence runs after a 0.8 s delay under the Gift
                // state. From any other state, "GiftMore" runs at once and the restored state is
                // kept.
                if (MonoSingleton<GameController>.Instance.GameState == EGameState.GameOver)
                {
                    MonoSingleton<GameController>.Instance.GameState = EGameState.Gift;
                    StartCoroutine(GiftRewardAction("GiftFree", false, 0.8f));
                }
                else
                {
                    StartCoroutine(GiftRewardAction("GiftMore", false, 0));
                }
            }
            else
                StartCoroutine(AfterVideoIncomplete());
        }

        public void RewardGiftResult()
        {
            MonoSingleton<GUIGameOver>.Instance.ReplaceNewSkinButton();
            _guiAnimator.PlayTweenersGroup("GiftAfterReward");
            // Another video gift is allowed now that the coin burst has finished.
            _videoInView = false;
        }

        private IEnumerator AfterVideoIncomplete()
        {
            // The notice is shown for 2.5 s and faded over 0.5 s; only then is a new video request
            // allowed.
            _widgetNoResult.PlayForward();
            yield return new WaitForSeconds(2.5f);
            _widgetNoResult.PlayReverse();
            yield return new WaitForSeconds(0.5f);
            _videoInView = false;

            if (MonoSingleton<AdsController>.Instance.CheckVideoReward())
            {
                
            }
        }
    }
}
