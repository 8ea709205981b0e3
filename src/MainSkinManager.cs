/*
 * Drives the skin shop's tabs. Each tab index selects the matching entry in _skinsToggles,
 * _skinManagers, _revardButtons and _atentionTransforms, and _currentSkinType holds that shared
 * index. SwitchTypeSkins shows one tab's SkinManagerNGUI and parks the others off screen.
 * CheckNewSkinAvailable lights the badge of the first tab with a new skin and points
 * _currentSkinType to it. Opening, buying and selecting skins are passed to the current tab's
 * manager, and a rewarded video lets the player try a skin that ReturnOldSkin later swaps back.
 */
using System.Collections;
using UnityEngine;

namespace QuadaNex
{
    public class MainSkinManager : MonoSingleton<MainSkinManager>
    {
        [SerializeField]
        private UIToggle[] _skinsToggles;

        [SerializeField]
        private SkinManagerNGUI[] _skinManagers;

        [SerializeField]
        private UIWidget[] _revardButtons;

        [SerializeField]
        private UIWidget _atentionTransform;

        [SerializeField]
        private UISprite[] _atentionTransforms;

        [SerializeField]
        private Transform _containerBigButtons;

        [SerializeField]
        private TweenPosition _crystalsTweenPosition;

        [SerializeField]
        private TweenScale _freeCoinsTweenScale;

        private int _currentSkinType;

        private bool _isStarting;

        private bool _isTrySkin;
        private int _oldSkinType;
        private int _oldSkinNumber;

        private bool _videoInView;

        [Sirenix.OdinInspector.InfoBox("Панель с информацией об отсутствии видео")]
        [SerializeField]
        private TweenAlpha _videoNotReady;


        // Start is called before the first frame update
        private void Start()
        {
            // The badge check runs one second after Start. Until it has run, _isStarting is false
            // and SwitchTypeSkins does nothing.
            Invoke("Postinitialize", 1);
        }

        private void Postinitialize()
        {
            CheckNewSkinAvailable();
        }

        public void SwitchTypeSkins()
        {
            if (!_isStarting)
                return;

            // No toggle raised this call, so it came from code. The tab with a new skin is chosen,
            // or else tab 1 or 2 at random, since the upper bound of the int Random.Range is
            // exclusive. The toggles are then set to match.
            if (UIToggle.current == null)
            {
                if (!CheckNewSkinAvailable())
                    _currentSkinType = Random.Range(1, 3);

                for (int i = 0; i < _skinsToggles.Length; i++)
                {
                    if (i == _currentSkinType)
                        _skinsToggles[i].Set(true, false);
                    else
                        _skinsToggles[i].Set(false, false);
                }
            }
            else
            {
                // Toggle events also arrive for the toggle being turned off; only the one being
                // turned on is handled.
                if (!UIToggle.current.value)
                    return;

                // The tab index is the single digit at position 11 of the toggle's name, so toggle
                // names must keep that layout and the digit must match the array index.
                _currentSkinType = int.Parse(UIToggle.current.name.Substring(11, 1));
            }

            // All big buttons and reward buttons are hidden; below, only the chosen tab's reward
            // button is shown again.
            for (int i = 0; i < _containerBigButtons.childCount; i++)
            {
                _containerBigButtons.GetChild(i).GetComponent<UIWidget>().alpha = 0.0f;
            }
            foreach (UIWidget button in _revardButtons)
            {
                button.alpha = 0.0f;
            }

            for (int i = 0; i < _skinManagers.Length; i++)
            {
                if (i == _currentSkinType)
                {
                    StartCoroutine(SwitchTypeSkinsCoroutine(_skinManagers[i]));

                    _revardButtons[i].alpha = 1.0f;
                    // The badge of the tab being opened is cleared.
                    _atentionTransforms[i].alpha = 0.0f;

                    // Tab 0 jumps to a random skin at once; other tabs select an available skin
                    // after 0.5 s.
                    if (_currentSkinType == 0)
                    {
                        StartCoroutine(SwitchToRandomSkin(0));
                    }
                    else
                    {
                        StartCoroutine(SwitchToCurrentSkin(0.5f));
                    }
                }
                else
                {
                    // Inactive tabs hide their fourth child, are scaled to zero and are moved far
                    // off screen rather than disabled.
                    _skinManagers[i].transform.GetChild(3).gameObject.SetActive(false);
                    _skinManagers[i].transform.localScale = Vector3.zero;
                    _skinManagers[i].transform.localPosition = new Vector3(-10000, -10000, -10000);

                    _skinManagers[i].CloseSkinMenu();
                }
            }
        }

        private IEnumerator SwitchTypeSkinsCoroutine(SkinManagerNGUI skinManagers)
        {
            skinManagers.transform.localPosition = Vector3.zero;
            skinManagers.transform.localScale = Vector3.one;
            // A short wait follows restoring the position and scale, before the tab centres on the
            // skin.
            yield return new WaitForSeconds(0.03f);
            skinManagers.CenterOnChildSkinAfterAnimation();
        }

        public SkinManagerNGUI GetCurrentSkinManager()
        {
            return _skinManagers[_currentSkinType];
        }

        public void OpenShopLastSkin(float delay)
        {
            SwitchTypeSkins();

            StartCoroutine(SwitchToLastSkin(delay));
        }

        private IEnumerator SwitchToLastSkin(float delay)
        {
            // Set so the tab does not do its usual centring while this sequence centres on the
            // last skin across two halves of the delay.
            _skinManagers[_currentSkinType].IgnoreSkinCenterOnChild = true;

            yield return new WaitForSeconds(delay * 0.5f);
            _skinManagers[_currentSkinType].CenterOnChildSkin();
            yield return new WaitForSeconds(delay * 0.5f);
            yield return new WaitForEndOfFrame();
            _skinManagers[_currentSkinType].CenterOnChildSkinAfterAnimation();

            _skinManagers[_currentSkinType].transform.GetChild(3).gameObject.SetActive(true);
        }

        public void OpenShopRandomSkin(float delay)
        {
            Invoke("SwitchTypeSkins", delay * 0.8f);
        }

        private IEnumerator SwitchToRandomSkin(float delay)
        {
            _skinManagers[_currentSkinType].PrepareNewSkinAfterGameOver();

            yield return new WaitForSeconds(delay);
            yield return new WaitForEndOfFrame();
            _skinManagers[_currentSkinType].SelectRandomSkin();

            _skinManagers[_currentSkinType].transform.GetChild(3).gameObject.SetActive(true);
        }

        private IEnumerator SwitchToCurrentSkin(float delay)
        {
            _skinManagers[_currentSkinType].PrepareNewSkinAfterGameOver();

            yield return new WaitForSeconds(delay);
            yield return new WaitForEndOfFrame();
            _skinManagers[_currentSkinType].SelectAvailableSkin();

            _skinManagers[_currentSkinType].transform.GetChild(3).gameObject.SetActive(true);
        }

        /// <summary>
        /// Scans the tabs in order and stops at the first whose manager reports a new skin. That
        /// tab's badge and the shared badge light up, and _currentSkinType moves to it, while the
        /// badges of later tabs keep their old alpha. Tab 2 is the only one given false as the
        /// first argument. The method also sets _isStarting, which unlocks SwitchTypeSkins.
        /// </summary>
        public bool CheckNewSkinAvailable(bool randomSkin = false)
        {
            _isStarting = true;

            bool result = false;
            _atentionTransform.alpha = 0.0f;

            for (int i = 0; i < _skinManagers.Length; i++)
            {
                if (_skinManagers[i].CheckNewSkin((i != 2), randomSkin))
                {
                    _atentionTransforms[i].alpha = 1.0f;
                    _atentionTransform.alpha = 1.0f;
                    result = true;
                    _currentSkinType = i;

                    break;
                }
                else
                    _atentionTransforms[i].alpha = 0.0f;
            }

            return result;
        }

        public void CloseShop(bool selectSkin)
        {
            for (int i = 0; i < _skinManagers.Length; i++)
            {
                // With selectSkin set, the skin on display in the current tab is applied before
                // every tab's menu is closed.
                if (i == _currentSkinType && selectSkin)
                    _skinManagers[i].SelectSkinFromButton();

                _skinManagers[i].transform.GetChild(3).gameObject.SetActive(false);
                _skinManagers[i].CloseSkinMenu();
            }
        }

        /// <summary>
        /// After a purchase the badges are checked again, and the shop stays on the open tab.
        /// </summary>
        public void OpenNewSkin()
        {
            if (!_skinManagers[_currentSkinType].OpenNewSkin())
                StartCoroutine(NotopenSkin());
            else
            {
                // Example: after a purchase on tab 2 while tab 0 still has a new skin, the check
                // would move _currentSkinType to 0. The saved index puts it back to 2.
                int skinType = _currentSkinType;
                CheckNewSkinAvailable();
                _currentSkinType = skinType;
            }
        }

        public void OpenSpecialSkin()
        {
            for (int i = 0; i < _skinManagers.Length; i++)
            {
                if (i == _currentSkinType)
                    _skinManagers[i].SelectSkinFromMenuButton();
            }
        }

        public void OpenNewRandomSkin()
        {
            // A false result means the skin was not opened, so the failure feedback plays.
            if (!_skinManagers[_currentSkinType].OpenNewRandomSkin())
                StartCoroutine(NotopenSkin());
        }

        private IEnumerator NotopenSkin()
        {
            // Failure feedback: a sound and the crystals tween play first, then after 1 s a second
            // sound and the free-coins tween, each tween restarted from zero.
            MonoSingleton<SoundController>.Instance.PlayOneShotClip(SoundController.EAudioChanel.Sounds, 23);
            _crystalsTweenPosition.tweenFactor = 0;
            _crystalsTweenPosition.PlayForward();

            yield return new WaitForSeconds(1f);

            MonoSingleton<SoundController>.Instance.PlayOneShotClip(SoundController.EAudioChanel.Sounds, 24);
            _freeCoinsTweenScale.delay = 0;
            _freeCoinsTweenScale.tweenFactor = 0;
            _freeCoinsTweenScale.PlayForward();
        }

        public void TrySkin()
        {
            if (MonoSingleton<AdsController>.Instance.CheckVideoReward())
            {
                if (_videoInView)
                    return;

                // Set before the ad starts, so a second tap returns early. ReadyTrySkin clears it
                // for any result.
                _videoInView = true;

                MonoSingleton<AdsController>.Instance.ShowVideoReward(ReadyTrySkin);
            }
            else
            {
                _videoNotReady.ResetToBeginning();
                _videoNotReady.PlayForward();
            }
        }

        public void ReadyTrySkin(bool reward)
        {
            _videoInView = false;

            if (!reward)
                return;

            _isTrySkin = true;
            // Remembers the equipped skin's tab and number before the tried skin replaces it, so
            // ReturnOldSkin can restore them.
            _oldSkinType = MonoSingleton<PlayersBodyManager>.Instance.GetSkinType();
            _oldSkinNumber = _skinManagers[_oldSkinType].GetCurrentSkin();
            _skinManagers[_currentSkinType].SelectSkinFromButton();

            // Leaves the shop for the menu; the menu group starts 0.2 s after the shop begins to
            // close.
            MonoSingleton<GameController>.Instance.GameState = EGameState.Menu;
            MonoSingleton<GUIAnimator>.Instance.PlayTweenersGroup("ShopClose");
            MonoSingleton<GUIAnimator>.Instance.PlayTweenersGroup("MenuOpen", 0.2f);
        }

        public void ReturnOldSkin()
        {
            // Runs at most once per try, and does nothing if no skin is being tried.
            if (!_isTrySkin)
                return;

            _isTrySkin = false;

            _skinManagers[_oldSkinType].SelectSkin(_oldSkinNumber);
        }
    }
}
