/*
 * Builds and drives a scrolling NGUI skin shop. After a short delay on start it reads the skin
 * count, the unlocked flags and the current skin from saved data, instantiates one tile per skin
 * (plus an optional random-skin tile) under a wrap container, and centers the saved skin. Whenever
 * a tile is centered, ManualCenterOnChildSkin fades the play, unlock, random-unlock, counter,
 * video and special buttons by widget alpha, using CheckNewSkin and the price helpers to judge
 * whether the coins suffice. OpenNewSkin and OpenNewRandomSkin spend coins, mark the skin in
 * _openSkins, save the comma list and the current skin, and start a coroutine that hides the
 * tile's lock overlay. Special skins unlock by opening a link and, after a short delay, saving a
 * per-skin flag.
 */
using System.Collections;
using System.Collections.Generic;
using QuadaNex;
using I2.Loc;
using UnityEngine;
using Sirenix.OdinInspector;


namespace QuadaNex
{
    public class SkinManagerNGUI : MonoBehaviour
    {
        [InfoBox("Использовать рандомайз скин")]
        [SerializeField] private bool _useRandomSkin = false;
        [InfoBox("Стиль кролла скинов (отмечен - зацикленный, не отмечен - от начала к концу)")]
        [SerializeField] private bool _wrapMode = false;
        [FoldoutGroup("Строковые данные для скинов")]
        [SerializeField] private string TOTAL_SKINS;
        [FoldoutGroup("Строковые данные для скинов")]
        [SerializeField] private string OPEN_SKINS;
        [FoldoutGroup("Строковые данные для скинов")]
        [SerializeField] private string CURRENT_SKIN;
        [FoldoutGroup("Строковые данные для скинов")]
        [SerializeField] private string SPECIAL_SKIN;
        [FoldoutGroup("Строковые данные для скинов")]
        [SerializeField]
        private string CURRENCY;
    
        [FoldoutGroup("Префабы и объекты")]
        [SerializeField] private Transform _skinClone;
        [FoldoutGroup("Префабы и объекты")]
        [SerializeField] private Transform _skinParent;
        private UICenterOnChild _centerOnChild;
        private UIScrollView _scrollView;
        [FoldoutGroup("Префабы и объекты")]
        [SerializeField] private TweenAlpha _taSpecialButton;
        private UIButton _spriteBodySpecialButton;
        private UISprite _spriteSpecialButton;
        private UILabel _localizeSpecialButton;
        [FoldoutGroup("Префабы и объекты")]
        [SerializeField] private UIWidget _playButtonWidget;
        [FoldoutGroup("Префабы и объекты")]
        [SerializeField] private UIWidget _unlockButtonWidget;
        [FoldoutGroup("Префабы и объекты")]
        [SerializeField] private UIWidget _unlockRandomButtonWidget;
        /// <summary>
        /// May be left null; when it is, SwitshBigButtons shows the unlock button instead of the
        /// coin counter.
        /// </summary>
        [FoldoutGroup("Префабы и объекты")]
        [SerializeField] private UIWidget _counterButtonWidget;
        [FoldoutGroup("Префабы и объекты")]
        [SerializeField] private UIWidget _videoRewardButtonWidget;
        [FoldoutGroup("Префабы и объекты")]
        [SerializeField] private UILabel _priceNormaLabel;
        [FoldoutGroup("Префабы и объекты")]
        [SerializeField] private UILabel _priceRandomLabel;

        [FoldoutGroup("Спец кнопки")]
        [InfoBox("Порядковые номера спец кнопок (начинается с 0)")]
        [SerializeField] public int[] _specialButtonsNumber;
        [FoldoutGroup("Спец кнопки")]
        [InfoBox("Ссылки которые будут открывать спецкнопки")]
        [SerializeField] private string[] _specialButtonsURL;
        [FoldoutGroup("Спец кнопки")]
        [InfoBox("Ключи локализаций для названия спецкнопок")]
        [SerializeField] private string[] _specialButtonsLocalizeKey;
        [FoldoutGroup("Спец кнопки")]
        [InfoBox("Имена спрайтов для спецкнопок")]
        [SerializeField] private string[] _specialButtonsSpriteNames;
        [FoldoutGroup("Спец кнопки")]
        [InfoBox("Имена спрайтов для скинов спецкнопок")]
        [SerializeField] private string[] _specialButtonsSkinSpriteNames;
        [FoldoutGroup("Спец кнопки")]
        [InfoBox("Цвета спецкнопок в скинах")]
        public Color[] _specialButtonColors;
        /// <summary>
        /// Rebuilt in PostInitialize with one slot per special index; an entry's number holds its
        /// skin index while locked and becomes -1 once opened.
        /// </summary>
        public SpecialButton[] _specialButtons;
    
        [FoldoutGroup("Данные по скинам")]
        [InfoBox("Порядок расположения скинов в магазине")]
        [SerializeField] private List<int> _skinsOrder;
        [FoldoutGroup("Данные по скинам")]
        [InfoBox("Формат названия скинов \n по умолчанию {0}-1")]
        [SerializeField] private string formatName = "{0}-1";
        [FoldoutGroup("Данные по скинам")]
        [InfoBox("Названия скинов")]
        [SerializeField] private List<string> skinNames;
        [FoldoutGroup("Данные по скинам")]
        [InfoBox("Стоимость скинов (для всех)")]
        [SerializeField] private int _priceForAllSkins = 100;
        [FoldoutGroup("Данные по скинам")]
        [InfoBox("Стоимость скинов (для всех)")]
        [SerializeField] private int _priceForRandomSkins = 100;
        [FoldoutGroup("Данные по скинам")]
        [InfoBox("Стоимость скинов")]
        [SerializeField] private List<int> skinPrices;
        [FoldoutGroup("Данные по скинам")]
        [InfoBox("Текстуры скинов")]
        [SerializeField] private List<Transform> _skinTransforms;
    
        /// <summary>
        /// Sized _totalSkins + 1; the last slot is filled only when _useRandomSkin is set.
        /// </summary>
        private Transform[] _transformSkins;
        private int _totalSkins;
        /// <summary>
        /// Per-skin flag, 1 for owned and 0 for locked.
        /// </summary>
        private int[] _openSkins;
        /// <summary>
        /// Ones read from the saved list plus later purchases; opened special skins are counted
        /// separately in _openSpecialSkins.
        /// </summary>
        private int _openSkinsCounter;
        private int _openSpecialSkins;
        /// <summary>
        /// Index of the chosen skin; after a random selection it may equal _totalSkins, which
        /// refers to the random tile.
        /// </summary>
        private int _currentSkin;
        private int _currentShareSkin;
        private int _startPage;
        private TweenScale _oldSkinTweenScale;
        /// <summary>
        /// Index parsed from the centered tile's name; the parameterless getPriceSkin and
        /// OpenNewSkin use it, not _currentSkin.
        /// </summary>
        private int _numberCurrentSkin;
        /// <summary>
        /// Last tile index whose buttons were refreshed; -1 forces the next centering to refresh.
        /// </summary>
        private int _numberOldSkin;
        /// <summary>
        /// While true, ManualCenterOnChildSkin only records the centered object and leaves the
        /// buttons unchanged.
        /// </summary>
        public bool IgnoreSkinCenterOnChild { get; set; }
        public bool IsSpinnerButton { get; set; }
        private bool scrollInMove;
        /// <summary>
        /// Scaled to one to block input while a special skin unlocks, and back to zero when an
        /// unlock finishes.
        /// </summary>
        [SerializeField] private Transform _colliderPanel;
        /// <summary>
        /// True between the scroll view's momentum move and stop events, so the centering sound
        /// plays only for scroll-driven centering.
        /// </summary>
        private bool _soundCenterOnChild;
        public bool _soundEnabledOnCenterOfChield { get; set; }
        private GameObject _lastSkinGameObject;
        /// <summary>
        /// Skin index waiting for its special unlock; 0 is treated as nothing pending.
        /// </summary>
        private int _numberSpecialButton;
        private int _numberSpecialButtonInList;
        private int numberOpenSkin;
        /// <summary>
        /// Bag of owned skin indices that getOpenRandomSkinNumber draws from without replacement
        /// and refills once empty.
        /// </summary>
        private List<int> _poolOpenSkins;
        /// <summary>
        /// Last drawn random skin, kept so two draws in a row differ whenever the pool holds more
        /// than one entry.
        /// </summary>
        private int _lastNumberRandomSkin;

        #region Unity functions
        /// <summary>
        /// Runs the setup as a coroutine so it can wait between steps.
        /// </summary>
        private void Start()
        {
            StartCoroutine(PostInitialize());
        }

        private IEnumerator PostInitialize()
        {
            // Blocks centering-driven button updates until setup ends.
            IgnoreSkinCenterOnChild = true;
            yield return new WaitForSeconds(0.1f);
            _poolOpenSkins = new List<int>();
        
            _totalSkins = SavingData.GetData(TOTAL_SKINS);
        
            // Must run after _totalSkins is read, because the count sizes the flag array.
            GenerateListOpenSkins();
        
            _currentSkin = SavingData.GetData(CURRENT_SKIN);
            numberOpenSkin = -1;
            
            // Created before GenerateListSkins, which writes one entry per special index into it.
            _specialButtons = new SpecialButton[_specialButtonsNumber.Length];
            
            _spriteBodySpecialButton = _taSpecialButton.transform.GetChild(0).GetComponent<UIButton>();
            _spriteSpecialButton = _taSpecialButton.transform.GetChild(0).GetChild(0).GetComponent<UISprite>();
            _localizeSpecialButton = _taSpecialButton.transform.GetChild(0).GetChild(1).GetComponent<UILabel>();
            
            GenerateListSkins();
            
            var skinNumber = _currentSkin == _totalSkins ? getOpenRandomSkinNumber() : _currentSkin;
            
            if (skinNumber >= _totalSkins)
            {
                skinNumber = 0;
            }
            
            _scrollView = _skinParent.parent.GetComponent<UIScrollView>();
            // These handlers set and clear _soundCenterOnChild.
            _scrollView.onMomentumMove += OnMoveScroll;
            _scrollView.onStoppedMoving += OnStopScroll;
            
            _centerOnChild = _skinParent.GetComponent<UICenterOnChild>();

            yield return new WaitForSeconds(0.1f);
            // Centers the saved skin; a saved value equal to _totalSkins centers the random tile.
            _centerOnChild.CenterOn(_transformSkins[_currentSkin]);
            _lastSkinGameObject = _transformSkins[_currentSkin].gameObject;

            // Keeps ignoring centering for a second while the animation settles, then resets
            // _numberOldSkin so the next centering refreshes the buttons.
            yield return new WaitForSeconds(1f);
            IgnoreSkinCenterOnChild = false;
            _numberOldSkin = -1;
        }

        #endregion

        /// <summary>
        /// Parses the saved list positionally: "1,0,1" gives flags [1,0,1] and a counter of 2. The
        /// array is sized by _totalSkins, so the list should not hold more entries than that.
        /// </summary>
        private void GenerateListOpenSkins()
        {
            _openSkins = new int[_totalSkins];
            string[] lines = EncryptedPlayerPrefs.GetString(OPEN_SKINS).Split(',');
            for (int i = 0; i < lines.Length; i++)
            {
                _openSkins[i] = int.Parse(lines[i]);

                if (_openSkins[i] == 1)
                {
                    _openSkinsCounter++;
                }
            }
        
            if (!_wrapMode)
            {
                _skinParent.GetComponent<UIWrapContent>().maxIndex = _totalSkins - 1;
            }
        }
    
        private void OnMoveScroll()
        {
            _soundCenterOnChild = true;
        }

        private void OnStopScroll()
        {
            _soundCenterOnChild = false;
        }
    
        /// <summary>
        /// Builds one tile per skin and names each by its two-digit index; SortAlphabetically
        /// orders tiles by those names, and int.Parse on a centered tile's name recovers the index.
        /// </summary>
        private void GenerateListSkins()
        {
            _transformSkins = new Transform[_totalSkins + 1];
            for (int i = 0; i < _totalSkins; i++)
            {
                Transform newSkin = Instantiate(_skinClone);
                // "00" formatting gives "07" for 7 and "12" for 12, so the names sort in numeric
                // order and parse back to the index.
                newSkin.name = i.ToString("00");
                newSkin.parent = _skinParent;
                newSkin.localScale = Vector3.one;
                var setted = false;
                // Checks whether this index is special; the first match handles the tile and
                // breaks out.
                for (int j = 0; j < _specialButtonsNumber.Length; j++)
                {
                    if (_specialButtonsNumber[j] == i)
                    {
                        // Flag 0 means still locked: the overlay shows the special sprite, its
                        // tween is toggled, and overlay children 2 and 3 are hidden.
                        if (SavingData.GetData($"{SPECIAL_SKIN}{i}") == 0)
                        {
                            newSkin.GetChild(0).GetChild(0).GetComponent<UISprite>().spriteName = _specialButtonsSkinSpriteNames[j];
                            newSkin.GetChild(0).GetChild(0).GetComponent<UISprite>().color = Color.white;
                            newSkin.GetChild(0).GetChild(0).GetComponent<TweenAlpha>().Toggle();
                            newSkin.GetChild(0).GetChild(2).gameObject.SetActive(false);
                            newSkin.GetChild(0).GetChild(3).gameObject.SetActive(false);

                            Transform newTransform = Instantiate(_skinTransforms[i]);
                            newTransform.SetParent(newSkin);
                            newTransform.localScale = Vector3.one;

                            SpecialButton specialButton = new SpecialButton();
                            specialButton.number = i;
                            specialButton.idSkin = i;
                            specialButton.id = j;
                            specialButton.openURL = _specialButtonsURL[j];
                            specialButton.localizeKey = _specialButtonsLocalizeKey[j];
                            specialButton.spriteName = _specialButtonsSpriteNames[j];
                            _specialButtons[j] = specialButton;

                            // Only locked special tiles get this click handler; it removes itself
                            // after one selection.
                            EventDelegate.Add(newSkin.GetComponent<UIButton>().onClick, SelectSkinFromButton);
                        }
                        else
                        {
                            // Already unlocked special skin: the overlay is hidden and number is
                            // -1, so the special-button lookups skip it.
                            _openSpecialSkins++;
                            newSkin.GetChild(0).gameObject.SetActive(false);
                            Transform newTransform = Instantiate(_skinTransforms[i]);
                            newTransform.SetParent(newSkin);
                            newTransform.localScale = Vector3.one;
                            
                            SpecialButton specialButton = new SpecialButton();
                            specialButton.id = j;
                            specialButton.idSkin = i;
                            specialButton.number = -1;
                            _specialButtons[j] = specialButton;
                        }

                        setted = true;
                        break;
                    }
                }
                
                if (!setted)
                {
                    Transform newTransform = Instantiate(_skinTransforms[i]);
                    newTransform.SetParent(newSkin);
                    newTransform.localScale = Vector3.one;

                    // An owned ordinary skin hides its overlay; a locked one keeps it and shows
                    // its own price only under per-skin pricing.
                    if (_openSkins[i] == 1)
                    {
                        newSkin.GetChild(0).gameObject.SetActive(false);
                    }
                    else if (_priceForAllSkins == 0)
                    {
                        newSkin.GetChild(0).GetChild(3).GetComponent<UILabel>().text = skinPrices[i].ToString();
                    }
                }

                _transformSkins[i] = newSkin;
            }

            // The random tile takes index _totalSkins and keeps its overlay active with the random
            // sprite, hiding overlay children 1 to 3.
            if (_useRandomSkin)
            {
                Transform newSkin = Instantiate(_skinClone);
                newSkin.name = _totalSkins.ToString("00");
                newSkin.parent = _skinParent;
                newSkin.localScale = Vector3.one;
                Transform newTransform = Instantiate(_skinTransforms[_skinTransforms.Count - 1]);
                newTransform.SetParent(newSkin);
                newTransform.localScale = Vector3.one;
                newSkin.GetChild(0).gameObject.SetActive(true);
                newSkin.GetChild(0).GetChild(0).GetComponent<UISprite>().spriteName = "h_random";
                newSkin.GetChild(0).GetChild(0).localPosition = Vector3.one;
                newSkin.GetChild(0).GetChild(1).gameObject.SetActive(false);
                newSkin.GetChild(0).GetChild(2).gameObject.SetActive(false);
                newSkin.GetChild(0).GetChild(3).gameObject.SetActive(false);

                _transformSkins[_totalSkins] = newSkin;
            }

            // Sorts the tiles by name, then lays them out.
            _skinParent.GetComponent<UIWrapContent>().SortAlphabetically();
            _skinParent.GetComponent<UIWrapContent>().WrapContent();
        }

        /// <summary>
        /// An out-of-range position falls back to 0; e.g. number 2 with _skinsOrder[2] = 5 formats
        /// skinNames[5].
        /// </summary>
        public string GetSpriteName(int number)
        {
            if (number >= _skinsOrder.Count)
            {
                number = 0;
            }
            
            return string.Format(formatName, skinNames[_skinsOrder[number]]);
        }

        public void CenterOnChildSkin()
        {
            _centerOnChild.CenterOn(_transformSkins[_currentSkin]);
        }

        /// <summary>
        /// Without manualCenter, it clears _numberOldSkin; if a purchase is affordable it hides the
        /// special button, refreshes the buttons, and re-enables centering after one second.
        /// Otherwise it re-enables at once and reprocesses the last centered tile.
        /// </summary>
        public void CenterOnChildSkinAfterAnimation(bool manualCenter = false)
        {
            if (!manualCenter)
            {
                _numberOldSkin = -1;
                if (CheckNewSkin(true, false))
                {
                    _taSpecialButton.value = 0f;
                    SwitshBigButtons();
                    StartCoroutine(SettingsAfterCenterOnChild());
                    return;
                }
            }
            IgnoreSkinCenterOnChild = false;
            ManualCenterOnChildSkin(_lastSkinGameObject);
        }

        private IEnumerator SettingsAfterCenterOnChild()
        {
            yield return new WaitForSeconds(1f);
            IgnoreSkinCenterOnChild = false;
            ManualCenterOnChildSkin(_lastSkinGameObject);
        }

        /// <summary>
        /// Acts only in the Shop or Menu state. The object is stored even while ignoring, so later
        /// recentering can reprocess it, and the buttons change only when the centered index
        /// differs from _numberOldSkin.
        /// </summary>
        public void ManualCenterOnChildSkin(GameObject go)
        {
            if (MonoSingleton<GameController>.Instance.GameState == EGameState.Shop || MonoSingleton<GameController>.Instance.GameState == EGameState.Menu)
            {
                _lastSkinGameObject = go;
                if (IgnoreSkinCenterOnChild)
                    return;

                _numberCurrentSkin = int.Parse(go.name);
                if (_numberOldSkin != _numberCurrentSkin)
                {
                    if (_soundCenterOnChild)
                    {
                        // The tick sound plays only while the scroll view is moving.
                        MonoSingleton<SoundController>.Instance.PlayOneShotClip(SoundController.EAudioChanel.Sounds, 4);
                    }
                    // An inactive overlay means the skin is owned: only the play button is shown,
                    // and the skin becomes current.
                    if (!_transformSkins[_numberCurrentSkin].GetChild(0).gameObject.activeSelf)
                    {
                        _playButtonWidget.alpha = 1f;
                        _unlockButtonWidget.alpha = 0f;
                        if (_unlockRandomButtonWidget != null)
                        {
                            _unlockRandomButtonWidget.alpha = 0f;
                        }

                        if (_counterButtonWidget != null)
                        {
                            _counterButtonWidget.alpha = 0f;
                        }
                        if (_videoRewardButtonWidget != null)
                        {
                            _videoRewardButtonWidget.alpha = 0f;
                        }
                        _taSpecialButton.value = 0f;

                        _currentSkin = _numberCurrentSkin;
                    }
                    else
                    {
                        // A locked special skin shows the special button styled from its entry
                        // instead of the unlock buttons.
                        foreach (var specialButton in _specialButtons)
                        {
                            if (specialButton != null && specialButton.number == _numberCurrentSkin)
                            {
                                _spriteSpecialButton.spriteName = specialButton.spriteName;
                                // One color taken from _specialButtonColors[id] is used for the
                                // default, hover and pressed states.
                                _spriteBodySpecialButton.defaultColor = _spriteBodySpecialButton.hover = _spriteBodySpecialButton.pressed = 
                                    _specialButtonColors[specialButton.id];
                                _localizeSpecialButton.text = LocalizationManager.GetTranslation(specialButton.localizeKey);

                                _playButtonWidget.alpha = 0f;
                                _taSpecialButton.value = 1f;
                                _unlockButtonWidget.alpha = 0f;
                                if (_unlockRandomButtonWidget != null)
                                {
                                    _unlockRandomButtonWidget.alpha = 0f;
                                }
                                if (_counterButtonWidget != null)
                                {
                                    _counterButtonWidget.alpha = 0f;
                                }
                                if (_videoRewardButtonWidget != null)
                                {
                                    _videoRewardButtonWidget.alpha = 0f;
                                }

                                // Recorded here because the return skips the shared assignment
                                // below.
                                _numberOldSkin = _numberCurrentSkin;
                                return;
                            }
                        }

                        _taSpecialButton.value = 0f;
                        SwitshBigButtons();
                    }
                }

                _numberOldSkin = _numberCurrentSkin;
            }
        }
    
        public void ManualUnselectSkin(GameObject go)
        {
        }

        /// <summary>
        /// CheckNewSkin(true, false) is true when the centered skin or any locked skin is
        /// affordable. When nothing is affordable it shows the coin counter with the centered
        /// price, or the unlock button with its tween stopped at full. When something is affordable
        /// and a counter widget exists, it compares the coins with the centered price itself.
        /// </summary>
        public void SwitshBigButtons()
        {
            if (!CheckNewSkin(true, false))
            {
                _playButtonWidget.alpha = 0f;
                if (_counterButtonWidget != null)
                {
                    _counterButtonWidget.alpha = 1f;
                    MonoSingleton<LevelsManager>.Instance.SetInfoOnShopButton(getPriceSkin());
                    _unlockButtonWidget.alpha = 0f;
                    if (_priceForAllSkins > 0)
                    {
                        _unlockRandomButtonWidget.alpha = 0f;
                    }
                }
                else
                {
                    _unlockButtonWidget.alpha = 1f;
                    _unlockButtonWidget.transform.GetChild(0).GetComponent<TweenAlpha>().enabled = false;
                    _unlockButtonWidget.transform.GetChild(0).GetComponent<TweenAlpha>().value = 1f;
                    if (_priceForAllSkins > 0)
                    {
                        _unlockRandomButtonWidget.alpha = 1f;
                    }
                }
                if (_videoRewardButtonWidget != null)
                {
                    _videoRewardButtonWidget.alpha = 1f;
                }
            }
            else
            {
                _playButtonWidget.alpha = 0f;
                if (_counterButtonWidget != null)
                {
                    if (SavingData.GetData(CURRENCY) >= getPriceSkin())
                    {
                        _counterButtonWidget.alpha = 0f;
                        _unlockButtonWidget.alpha = 1f;
                        _unlockButtonWidget.transform.GetChild(0).GetComponent<TweenAlpha>().Toggle();
                        if (_priceForAllSkins > 0)
                        {
                            _unlockRandomButtonWidget.gameObject.SetActive(true);
                            _unlockRandomButtonWidget.alpha = 1f;
                        }
                        if (_videoRewardButtonWidget != null)
                        {
                            _videoRewardButtonWidget.alpha = 0f;
                        }
                    }
                    else
                    {
                        _counterButtonWidget.alpha = 1f;
                        MonoSingleton<LevelsManager>.Instance.SetInfoOnShopButton(getPriceSkin());
                        _unlockButtonWidget.alpha = 0f;
                        if (_priceForAllSkins > 0)
                        {
                            _unlockRandomButtonWidget.alpha = 0f;
                        }
                        if (_videoRewardButtonWidget != null)
                        {
                            _videoRewardButtonWidget.alpha = 1f;
                        }
                    }
                }
                else
                {
                    _unlockButtonWidget.alpha = 1f;
                    _unlockButtonWidget.transform.GetChild(0).GetComponent<TweenAlpha>().Toggle();
                    if (_priceForAllSkins > 0)
                    {
                        _unlockRandomButtonWidget.gameObject.SetActive(true);
                        _unlockRandomButtonWidget.alpha = 1f;
                    }
                }
            }

            // Hides random unlock once the owned count reaches _totalSkins minus the special count
            // minus one; e.g. with 20 skins and 3 specials this happens at 16.
            if (_openSkinsCounter >= _totalSkins - _specialButtonsNumber.Length - 1)
            {
                if (_priceForAllSkins > 0)
                {
                    _unlockRandomButtonWidget.alpha = 0f;
                }
            }
        }

        private void BlinkSkin()
        {
            StartCoroutine(BlinkSelectSkin(_centerOnChild.centeredObject));
        }

        /// <summary>
        /// Hides the tile's child-0 sprite for 0.2 seconds.
        /// </summary>
        IEnumerator BlinkSelectSkin(GameObject skinGameObject)
        {
            skinGameObject.transform.GetChild(0).GetComponent<UISprite>().enabled = false;
            yield return new WaitForSeconds(0.2f);
            skinGameObject.transform.GetChild(0).GetComponent<UISprite>().enabled = true;
        }

        /// <summary>
        /// Removes itself from the centered tile after selecting, so the special tile's click does
        /// not fire the selection again.
        /// </summary>
        public void SelectSkinFromButton()
        {
            SelectSkin(int.Parse(_centerOnChild.centeredObject.name));
            EventDelegate.Remove(_centerOnChild.centeredObject.GetComponent<UIButton>().onClick, SelectSkinFromButton);
        }

        public void SelectSkinFromMenuButton()
        {
            SelectSkin(int.Parse(_centerOnChild.centeredObject.name));
        }

        /// <summary>
        /// The random tile resolves to an owned skin drawn from the pool. CURRENT_SKIN stores
        /// number itself, so a saved random choice is read back as _totalSkins. A locked special
        /// tile instead blocks input, records the pending unlock, opens its link and returns.
        /// </summary>
        public void SelectSkin(int number)
        {
            if (_useRandomSkin)
            {
                _currentSkin = _currentShareSkin = number == _totalSkins ? getOpenRandomSkinNumber() : number;
            }
            else
            {
                _currentSkin = _currentShareSkin = number;
            }
        
            EncryptedPlayerPrefs.SetInt(CURRENT_SKIN, number);
        
            MonoSingleton<PlayersBodyManager>.Instance.GetBody(TOTAL_SKINS, _currentSkin);

            for (int i = 0; i < _specialButtons.Length; i++)
            {
                if (_specialButtons[i] != null && _specialButtons[i].number == number)
                {
                    if (SavingData.GetData($"{SPECIAL_SKIN}{number}") == 0)
                    {
                        _colliderPanel.localScale = Vector3.one;
                        _numberSpecialButton = number;
                        _numberSpecialButtonInList = i;
                        MonoSingleton<SoundController>.Instance.PlayClip(3);

                        // The four labels go through NativeAndroid.RequestOpenFacebook with an app
                        // package and a CommonData link; any other value goes to
                        // Application.OpenURL. Every branch also schedules the unlock after 0.3
                        // seconds; if the callback fires as well, the second call does nothing
                        // because the pending index was reset to 0.
                        switch (_specialButtons[i].openURL)
                        {
                            case "facebook_pub": MonoSingleton<NativeAndroid>.Instance.RequestOpenFacebook(ResultUpdateSpecialButton, "com.facebook.katana", 
                                "fb://facewebmodal/f?href=" + MonoSingleton<CommonData>.Instance.PUBLISHER_FB);
                                Invoke("ResultUpdateSpecialButton", 0.3f);
                                break;
                        
                            case "facebook_dev": MonoSingleton<NativeAndroid>.Instance.RequestOpenFacebook(ResultUpdateSpecialButton, "com.facebook.katana", 
                                "fb://facewebmodal/f?href=" + MonoSingleton<CommonData>.Instance.DEVELOPER_FB);
                                Invoke("ResultUpdateSpecialButton", 0.3f);
                                break;
                        
                            case "twitter_pub": MonoSingleton<NativeAndroid>.Instance.RequestOpenFacebook(ResultUpdateSpecialButton, "com.twitter.android", MonoSingleton<CommonData>.Instance.PUBLISHER_TW);
                                Invoke("ResultUpdateSpecialButton", 0.3f);
                                break;
                        
                            case "insta_pub": MonoSingleton<NativeAndroid>.Instance.RequestOpenFacebook(ResultUpdateSpecialButton, "com.facebook.katana", 
                                "fb://facewebmodal/f?href=" + MonoSingleton<CommonData>.Instance.PUBLISHER_FB);
                                Invoke("ResultUpdateSpecialButton", 0.3f);
                                break;

                            default: Application.OpenURL(_specialButtons[i].openURL);
                                Invoke("ResultUpdateSpecialButton", 0.3f);
                                break;
                        }
                        return;
                    }
                    break;
                }
            }

            _currentSkin = number;
        }
        
        /// <summary>
        /// Parameterless overload so Invoke can call it by name.
        /// </summary>
        private void ResultUpdateSpecialButton()
        {
            ResultUpdateSpecialButton(true);
        }
        
        /// <summary>
        /// Saves the special flag, marks the entry opened (number -1), makes the skin current, and
        /// clears the pending index so repeat calls are no-ops.
        /// </summary>
        private void ResultUpdateSpecialButton(bool result = true)
        {
            if (result && _numberSpecialButton != 0)
            {
                _openSpecialSkins++;
                SavingData.SetData($"{SPECIAL_SKIN}{_numberSpecialButton}", 1);
                _specialButtons[_numberSpecialButtonInList].number = -1;
                _currentSkin = _numberSpecialButton;
                StartCoroutine(UpdateSpecialButton(_transformSkins[_numberSpecialButton], _numberSpecialButton));
                _numberSpecialButton = 0;
            }
        }

        /// <summary>
        /// Hides the overlay and shows play at once, then after 0.4 seconds collapses the
        /// input-blocking panel.
        /// </summary>
        IEnumerator UpdateSpecialButton(Transform openSkin, int number)
        {
            _taSpecialButton.value = 0f;
            _playButtonWidget.alpha = 1f;
            MonoSingleton<SoundController>.Instance.PlayClip(3);
            openSkin.localScale = Vector3.one;
            openSkin.GetChild(0).gameObject.SetActive(false);
            yield return new WaitForSeconds(0.4f);
            _colliderPanel.localScale = Vector3.zero;
        }

        /// <summary>
        /// Prices are written into the labels only under common pricing.
        /// </summary>
        public void PrepareNewSkinAfterGameOver()
        {
            if (_priceForAllSkins > 0)
            {
                _priceNormaLabel.text = _priceForAllSkins.ToString();
                _priceRandomLabel.text = _priceForRandomSkins.ToString();
            }

        }


        public bool CheckNewSkinAfterAddGold()
        {
            return CheckNewSkin(false, false);
        }
        
        #region CheckForNewSkin

        /// <summary>
        /// Special skins are excluded: with 20 skins and 3 specials, 17 owned ordinary skins counts
        /// as all open.
        /// </summary>
        public bool OpenAllSkins()
        {
            return (_openSkinsCounter >= _totalSkins - _specialButtonsNumber.Length);
        }
        
        /// <summary>
        /// Checks in order: everything owned gives false; enough coins for the random price when
        /// randomSkin is set, or for the centered price when currentSkin is set, gives true;
        /// otherwise it scans for any affordable locked skin.
        /// </summary>
        public bool CheckNewSkin(bool currentSkin, bool randomSkin)
        {
            if (OpenAllSkins())
            {
                return false;
            }
            if (randomSkin && SavingData.GetData(CURRENCY) >= _priceForRandomSkins)
            {
                return true;
            }
            if (currentSkin && SavingData.GetData(CURRENCY) >= getPriceSkin())
            {
                return true;
            }

            int currency = SavingData.GetData(CURRENCY);
            for (int i = 0; i < _totalSkins; i++)
            {
                if (_openSkins[i] == 0)
                {
                    if (currency >= getPriceSkin(i))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Work with Mass openSkins

        /// <summary>
        /// Получение случайного скина, который еще не открыт
        /// </summary>
        private int getRandomSkinNumber()
        {
            // Rejection sampling: redraws until it hits a locked, non-special index, and after
            // 1000 draws ends the loop by returning 0.
            int number = -1;
            var randomIndex = 0;
            int counter = 0;
            do
            {
                randomIndex = Random.Range(0, _totalSkins);
                if (_openSkins[randomIndex] == 0)
                {
                    number = randomIndex;
                    foreach (var index in _specialButtonsNumber)
                    {
                        if (index == randomIndex)
                        {
                            number = -1;
                            break;
                        }
                    }
                }
                counter++;
                if (counter >= 1000)
                {
                    number = 0;
                }
            } while (number == -1);
        
            return number;
        }
        
        /// <summary>
        /// Получение первого неоткрытого скина, на который хватает монет
        /// </summary>
        private int getAvailableSkin()
        {
            int currency = SavingData.GetData(CURRENCY);
            for (int i = 0; i < _totalSkins; i++)
            {
                if (_openSkins[i] == 0)
                {
                    if (currency >= getPriceSkin(i))
                    {
                        return i;
                    }
                }
            }
            
            // -1 makes SelectAvailableSkin fall back to a random locked skin.
            return -1;
        }

        /// <summary>
        /// Получение случайного скина, который уже открыт
        /// </summary>
        private int getOpenRandomSkinNumber()
        {
            // The pool is refilled only when empty, with owned non-special indices plus opened
            // special skins. For example, with pool {2,5,9} and last draw 5, a draw of 9 leaves
            // {2,5}.
            int number;
            int randomIndex;
            if (_poolOpenSkins.Count == 0)
            {
                bool setted;
                for (int i = 0; i < _openSkins.Length; i++)
                {
                    setted = false;
                    if (_openSkins[i] > 0)
                    {
                        foreach (var index in _specialButtonsNumber)
                        {
                            if (index == i)
                            {
                                setted = true;
                                break;
                            }
                        }
                    
                        if (!setted)
                        {
                            _poolOpenSkins.Add(i);
                        }
                    }
                }

                foreach (var specialButton in _specialButtons)
                {
                    if (specialButton.number == -1)
                    {
                        _poolOpenSkins.Add(specialButton.idSkin);
                    }
                }
            }

            if (_poolOpenSkins.Count > 1)
            {
                do
                {
                    randomIndex = Random.Range(0, _poolOpenSkins.Count);
                } while (_lastNumberRandomSkin == _poolOpenSkins[randomIndex]);
            }
            else
            {
                randomIndex = Random.Range(0, _poolOpenSkins.Count);
            }
            number = _lastNumberRandomSkin = _poolOpenSkins[randomIndex];
            _poolOpenSkins.RemoveAt(randomIndex);
            return number;
        }

        private string getFormattingOpenSkins()
        {
            // Builds the list from index 1 on after a literal "1", so index 0 is always written as
            // owned; flags [1,0,1] become "1,0,1".
            string openSkinsFormat = "1";

            for (int i = 1; i < _openSkins.Length; i++)
            {
                openSkinsFormat = $"{openSkinsFormat},{_openSkins[i]}";
            }
        
            return openSkinsFormat;
        }

        #endregion

        #region Work with Open New Skins

        /// <summary>
        /// Стоимость выбранного скина
        /// </summary>
        public int getPriceSkin()
        {
            return getPriceSkin(_numberCurrentSkin);
        }

        /// <summary>
        /// A common price above zero is every skin's price, as its label shows.
        /// </summary>
        private int getPriceSkin(int number)
        {
            return _priceForAllSkins > 0 ? _priceForAllSkins : skinPrices[number];
        }

        /// <summary>
        /// Buys the centered skin: it spends the coins, saves the current skin, flips the flag,
        /// saves the list, raises the counter, hides the overlay and shows play. With too few coins
        /// it returns false and changes nothing but the sound flag.
        /// </summary>
        public bool OpenNewSkin()
        {
            _soundEnabledOnCenterOfChield = false;
            if (SavingData.GetData(CURRENCY) >= getPriceSkin())
            {
                numberOpenSkin = _currentSkin = _numberCurrentSkin;
                MonoSingleton<GUIController>.Instance.UpdateCoins(-getPriceSkin());
                SavingData.SetData(CURRENT_SKIN, _currentSkin);
                _openSkins[numberOpenSkin] = 1;
                SavingData.SetData(OPEN_SKINS, getFormattingOpenSkins());
                numberOpenSkin = -1;
                _openSkinsCounter++;

                StartCoroutine(AfterOpenNewSkin(_transformSkins[_currentSkin]));
                _centerOnChild.CenterOn(_transformSkins[_currentSkin]);
                _playButtonWidget.alpha = 1f;

                if (_counterButtonWidget != null)
                {
                    _counterButtonWidget.alpha = 0f;
                }
                if (_videoRewardButtonWidget != null)
                {
                    _videoRewardButtonWidget.alpha = 0f;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Hides the overlay and unlock buttons at once, then after 0.4 seconds collapses the
        /// blocking panel.
        /// </summary>
        IEnumerator AfterOpenNewSkin(Transform openSkin)
        {
            MonoSingleton<SoundController>.Instance.PlayClip(3);
            openSkin.GetChild(0).gameObject.SetActive(false);
            _taSpecialButton.value = 0f;
            _unlockButtonWidget.alpha = 0f;
            if (_unlockRandomButtonWidget != null)
            {
                _unlockRandomButtonWidget.alpha = 0f;
            }
            yield return new WaitForSeconds(0.4f);
            _colliderPanel.localScale = Vector3.zero;
        }

        /// <summary>
        /// Buys a random locked skin, ignoring centering while the view moves to it;
        /// SelectOldSkinDelayer then calls CenterOnChildSkinAfterAnimation(true) after 0.2 seconds,
        /// which clears the ignore flag.
        /// </summary>
        public bool OpenNewRandomSkin()
        {
            _soundEnabledOnCenterOfChield = false;
            if (SavingData.GetData(CURRENCY) >= _priceForRandomSkins)
            {
                numberOpenSkin = _currentSkin = getRandomSkinNumber();
                MonoSingleton<GUIController>.Instance.UpdateCoins(-_priceForRandomSkins);
                SavingData.SetData(CURRENT_SKIN, _currentSkin);
                _openSkins[numberOpenSkin] = 1;
                SavingData.SetData(OPEN_SKINS, getFormattingOpenSkins());
                numberOpenSkin = -1;
                _openSkinsCounter++;

                StartCoroutine(AfterOpenRandomSkin(_transformSkins[_currentSkin]));
                IgnoreSkinCenterOnChild = true;
                _centerOnChild.CenterOn(_transformSkins[_currentSkin]);
                StartCoroutine(SelectOldSkinDelayer());

                return true;
            }

            return false;
        }

        /// <summary>
        /// After 0.4 seconds it shows play, stops the random button's color tween and deactivates
        /// that button, hides the overlay, and hides the random widget again 0.5 seconds later.
        /// </summary>
        IEnumerator AfterOpenRandomSkin(Transform openSkin)
        {
            yield return new WaitForSeconds(0.4f);
            _playButtonWidget.alpha = 1f;
            _unlockButtonWidget.alpha = 0f;
            if (_unlockRandomButtonWidget != null)
            {
                _unlockRandomButtonWidget.GetComponent<TweenColor>().enabled = false;
                _unlockRandomButtonWidget.alpha = 0f;
                _unlockRandomButtonWidget.gameObject.SetActive(false);
            }
            if (_counterButtonWidget != null)
            {
                _counterButtonWidget.alpha = 0f;
            }
            if (_videoRewardButtonWidget != null)
            {
                _videoRewardButtonWidget.alpha = 0f;
            }
            MonoSingleton<SoundController>.Instance.PlayClip(3);
            openSkin.GetChild(0).gameObject.SetActive(false);
            _taSpecialButton.value = 0f;
            _colliderPanel.localScale = Vector3.zero;
            yield return new WaitForSeconds(0.5f);
            if (_unlockRandomButtonWidget != null)
            {
                _unlockRandomButtonWidget.alpha = 0f;
            }

        }

        #endregion

        /// <summary>
        /// Turns the sound flag off, recenters the current skin, and turns the flag back on after
        /// one second.
        /// </summary>
        public void OpenSkinsMenu()
        {
            _soundEnabledOnCenterOfChield = false;

            SelectOldSkin();
            StartCoroutine(AfterOpenSkinMenu());
        }

        IEnumerator AfterOpenSkinMenu()
        {
            yield return new WaitForSeconds(1f);
            _soundEnabledOnCenterOfChield = true;
        }

        public void CloseSkinMenu()
        {
            _taSpecialButton.value = 0f;
        }

        /// <summary>
        /// Centers the current skin while ignoring centering, then re-enables it through
        /// SelectOldSkinDelayer.
        /// </summary>
        public void SelectOldSkin()
        {
            IgnoreSkinCenterOnChild = true;
            _centerOnChild.CenterOn(_transformSkins[_currentSkin]);
            _centerOnChild.CenterOn(_transformSkins[_currentSkin]);
            StartCoroutine(SelectOldSkinDelayer());
        }

        IEnumerator SelectOldSkinDelayer()
        {
            yield return new WaitForSeconds(0.2f);
            CenterOnChildSkinAfterAnimation(true);
        }

        public void UpdateSkinOnShareTexture()
        {
        }

        /// <summary>
        /// Centers a random locked skin and lets the next centering refresh the buttons.
        /// </summary>
        public void SelectRandomSkin()
        {
            _centerOnChild.CenterOn(_transformSkins[getRandomSkinNumber()]);
            IgnoreSkinCenterOnChild = false;
        }

        public void SelectAvailableSkin()
        {
            int availableRandomSkin = getAvailableSkin();
            
            if (availableRandomSkin > -1)
            {
                _centerOnChild.CenterOn(_transformSkins[availableRandomSkin]);
                IgnoreSkinCenterOnChild = false;
            }
            else
            {
                _centerOnChild.CenterOn(_transformSkins[getRandomSkinNumber()]);
                IgnoreSkinCenterOnChild = false;
            }
        }

        /// <summary>
        /// Returns the prefab from _skinTransforms, not the tile instance.
        /// </summary>
        public Transform GetSkinTexture(int number)
        {
            return _skinTransforms[number];
        }

        public int GetCurrentSkin()
        {
            return _currentSkin;
        }
    }
}
