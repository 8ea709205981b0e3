/*
 * Builds the selection buttons for the four special level groups and keeps, for each group, a list
 * of completion flags. The flags are read from and saved to SavingData as a comma-separated string
 * under the keys OpenLevels1 to OpenLevels4. Start runs GenerateButtonsList once: it takes buttons
 * from the LevelButton pool, places them in the group's grid, and restyles through
 * CheckLevelButton those whose flag is 1. Later, OpenLevel sets one flag, saves the whole list and
 * restyles the matching button, and GetLevelCompleted reads the flags; both index the lists built
 * at Start. Level holds the inspector-edited settings of each group, which GetLevelData finds by
 * type.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// Derives from MonoSingleton, the same base through whose Instance property GUIController is
    /// reached below.
    /// </summary>
    public class LevelsManager : MonoSingleton<LevelsManager>
    {
        #region Инспекторские поля
        
        /// <summary>
        /// Inspector-set group settings. Each entry whose type is not Simple yields one block of
        /// buttons, GetLevelData searches this list, and the test setters only ever touch index 0.
        /// </summary>
        [SerializeField] private List<Level> _levels;

        /// <summary>
        /// Parents for each group's buttons. Each needs a UIGrid component, because
        /// GenerateButtonsList calls Reposition on the parent once that group's buttons are added.
        /// </summary>
        [SerializeField] private Transform _takeCrystalsGrid;
        [SerializeField] private Transform _brokenRingsGrid;
        [SerializeField] private Transform _perfectGameGrid;
        [SerializeField] private Transform _highSpeedGrid;

        /// <summary>
        /// Receives the completed-level counter text built in SetInfoOnShopButton.
        /// </summary>
        [SerializeField] private UILabel _couterLevelsLabel;
        
        #endregion
        
        #region Поля
        
        /// <summary>
        /// Button and flag lists pair up by index: button i of a group shows level number i + 1,
        /// and flag i is 1 when that level is completed, 0 otherwise. All eight lists are null
        /// until Start has run GenerateButtonsList.
        /// </summary>
        private List<Transform> _takeCrystalsButtons;
        private List<int> _takeCrystalsOpenLevels;
        private List<Transform> _brokenRingsButtons;
        private List<int> _brokenRingsOpenLevels;
        private List<Transform> _perfectGameButtons;
        private List<int> _perfectGameOpenLevels;
        private List<Transform> _highSpeedButtons;
        private List<int> _highSpeedOpenLevels;
        #endregion

        /// <summary>
        /// Runs once when the component starts; OpenLevel and GetLevelCompleted index the lists
        /// built here and throw on null lists if called earlier.
        /// </summary>
        private void Start()
        {
            GenerateButtonsList();
        }

        /// <summary>
        /// Walks _levels in order. For each group type it picks the grid, the button list and the
        /// save key, reads the saved flags, then creates _amountLevels buttons and restyles the
        /// completed ones. The four button lists are recreated on each call, but each flag list is
        /// only assigned when an entry of its type is met.
        /// </summary>
        private void GenerateButtonsList()
        {
            _takeCrystalsButtons = new List<Transform>();
            _brokenRingsButtons = new List<Transform>();
            _perfectGameButtons = new List<Transform>();
            _highSpeedButtons = new List<Transform>();
            
            // Starting values only. Each handled case below reassigns parent, gridList and
            // openList before the button loop, and Simple skips the loop body. A type not listed
            // in the switch keeps whatever the previous entry left in these variables.
            Transform parent = _takeCrystalsGrid;
            Transform sceneButton;
            List<Transform> gridList = _takeCrystalsButtons;
            List<int> openList = _takeCrystalsOpenLevels;
            
            // A second entry of the same type re-reads the same key and appends its buttons to the
            // same list after the first block.
            foreach(var l in _levels)
            {
                switch (l._levelType)
                {
                    // Simple groups get no buttons; continue moves straight to the next entry,
                    // skipping the grid Reposition as well.
                    case ELevelType.Simple:
                        continue;
                    case ELevelType.TakeCrystals:
                        parent = _takeCrystalsGrid;
                        gridList = _takeCrystalsButtons;
                        // Reads this group's saved flags under its own key. The result is never
                        // shorter than _amountLevels, which the loop below depends on when
                        // indexing openList[i].
                        _takeCrystalsOpenLevels = parsingOpenLevelList("OpenLevels1", l._amountLevels);
                        openList = _takeCrystalsOpenLevels;
                        break;
                    case ELevelType.BrokenRings:
                        parent = _brokenRingsGrid;
                        gridList = _brokenRingsButtons;
                        _brokenRingsOpenLevels = parsingOpenLevelList("OpenLevels2", l._amountLevels);
                        openList = _brokenRingsOpenLevels;
                        break;
                    case ELevelType.PerfectGame:
                        parent = _perfectGameGrid;
                        gridList = _perfectGameButtons;
                        _perfectGameOpenLevels = parsingOpenLevelList("OpenLevels3", l._amountLevels);
                        openList = _perfectGameOpenLevels;
                        break;
                    case ELevelType.HighSpeed:
                        parent = _highSpeedGrid;
                        gridList = _highSpeedButtons;
                        _highSpeedOpenLevels = parsingOpenLevelList("OpenLevels4", l._amountLevels);
                        openList = _highSpeedOpenLevels;
                        break;
                }

                // Zero-based index i doubles as the flag index and, plus one, as the displayed
                // level number.
                for (int i = 0; i < l._amountLevels; i++)
                {
                    // Each button comes from the LevelButton pool; its _transform is what gets
                    // named, parented, labelled and stored.
                    sceneButton = PoolCollection.GetPool(EPools.LevelButton).GetElement()._transform;
                    // For a type whose enum value is 2 and i = 4 this gives Level_2_04; the {1:00}
                    // format pads the index to two digits.
                    sceneButton.name = string.Format("Level_{0}_{1:00}", (int) l._levelType, i);

                    // Setting Transform.parent keeps the world transform, so the local scale may
                    // change with the grid's scale; it is reset to one right after.
                    sceneButton.parent = parent;
                    sceneButton.localScale = Vector3.one;
                    // Every button gets the same GUIController handler; within this method, only
                    // the name and the label text differ between buttons.
                    EventDelegate.Add(sceneButton.GetComponent<UIButton>().onClick, MonoSingleton<GUIController>.Instance.OnPlaySpecialLevelButton);
                    
                    // Child 2 must hold the UILabel; i = 0 shows 1, i = 4 shows 5.
                    sceneButton.GetChild(2).GetComponent<UILabel>().text = (i + 1).ToString();
                    
                    // The saved list holds at least _amountLevels entries (parsingOpenLevelList
                    // pads a shorter stored string).
                    if (openList[i] == 1)
                    {
                        // Completed levels are restyled at creation; unfinished ones keep the
                        // pooled button's current look.
                        CheckLevelButton(sceneButton);
                    }
                    
                    // Buttons are added in creation order, so index i here matches index i in the
                    // flag list, which OpenLevel and CheckLevelButton calls rely on.
                    gridList.Add(sceneButton);
                }
                
                // Lays out the grid once per group, after all of its buttons are parented.
                parent.GetComponent<UIGrid>().Reposition();
            }
        }

        /// <summary>
        /// A levelType of 1 to 4 selects the same list, save key and buttons that TakeCrystals,
        /// BrokenRings, PerfectGame and HighSpeed use in GenerateButtonsList; any other value does
        /// nothing. numberLevel is zero-based and must be below the group's _amountLevels, the
        /// button count, or a list indexer throws. Example: numberLevel 2 in group 1 with flags
        /// 0,0,0 saves 0,0,1 under OpenLevels1 and restyles the third button. Only the group's own
        /// key is written here.
        /// </summary>
        public void OpenLevel(int levelType, int numberLevel)
        {
            switch (levelType)
            {
                case 1:
                    // The flag is set before formatting, so the saved string already includes it;
                    // restyling comes last.
                    _takeCrystalsOpenLevels[numberLevel] = 1;
                    SavingData.SetData("OpenLevels1", getFormattingOpenLevels(_takeCrystalsOpenLevels));
                    CheckLevelButton(_takeCrystalsButtons[numberLevel]);
                    break;
                
                case 2:
                    _brokenRingsOpenLevels[numberLevel] = 1;
                    SavingData.SetData("OpenLevels2", getFormattingOpenLevels(_brokenRingsOpenLevels));
                    CheckLevelButton(_brokenRingsButtons[numberLevel]);
                    break;
                
                case 3:
                    _perfectGameOpenLevels[numberLevel] = 1;
                    SavingData.SetData("OpenLevels3", getFormattingOpenLevels(_perfectGameOpenLevels));
                    CheckLevelButton(_perfectGameButtons[numberLevel]);
                    break;
                
                case 4:
                    _highSpeedOpenLevels[numberLevel] = 1;
                    SavingData.SetData("OpenLevels4", getFormattingOpenLevels(_highSpeedOpenLevels));
                    CheckLevelButton(_highSpeedButtons[numberLevel]);
                    break;
            }
        }

        /// <summary>
        /// Builds the default save string of amountLevels zeros: 3 gives 0,0,0. A value of 1 or
        /// less still gives the single entry 0, because the result starts as 0 and the loop starts
        /// at 1.
        /// </summary>
        private string generateEmptyLevelsList(int amountLevels)
        {
            string result = "0";
            for (int i = 1; i < amountLevels; i++)
            {
                result = string.Format("{0},0", result);
            }

            return result;
        }

        /// <summary>
        /// Returns the group's completion flags. The all-zero string from generateEmptyLevelsList
        /// is passed to SavingData as the default value. Every comma-separated part goes through
        /// int.Parse, so a part that is not an integer throws FormatException. Stored entries
        /// beyond amountLevels are kept, and OpenLevel writes them back unchanged in later saves.
        /// </summary>
        private List<int> parsingOpenLevelList(string prefsKey, int amountLevels)
        {
            // Split always returns at least one part, so the list built below has at least one
            // entry whenever parsing succeeds.
            string[] openLevelsString = SavingData.GetStringData(prefsKey, generateEmptyLevelsList(amountLevels)).Split(',');
            // The result has as many entries as the stored string, or amountLevels if more, as
            // when the level count was raised after saving: the new levels are not completed.
            var openLevels = new List<int>();
            for(int i = 0; i < openLevelsString.Length; i++)
            {
                openLevels.Add(int.Parse(openLevelsString[i]));
            }
            for (int i = openLevelsString.Length; i < amountLevels; i++)
            {
                openLevels.Add(0);
            }
            
            return openLevels;
        }

        /// <summary>
        /// Reverses parsingOpenLevelList: a list of 1, 0, 1 becomes 1,0,1. It reads element 0
        /// before looping, so an empty list would throw; lists coming from parsingOpenLevelList
        /// always have at least one entry.
        /// </summary>
        private string getFormattingOpenLevels(List<int> openLevels)
        {
            string result = openLevels[0].ToString();
            for (int i = 1; i < openLevels.Count; i++)
            {
                result = string.Format("{0},{1}", result, openLevels[i]);
            }

            return result;
        }

        /// <summary>
        /// Returns the first entry whose _levelType matches, or null when none does, as List.Find
        /// does for a class type. The lambda parameter named _levels is each element, not the
        /// field.
        /// </summary>
        public Level GetLevelData(ELevelType levelType)
        {
            return _levels.Find(_levels => _levels._levelType == levelType);
        }

        /// <summary>
        /// Gives a button its completed look. It relies on the prefab's child order: children 0 and
        /// 1 hold a UISprite and child 2 holds the UILabel. Child 1 becomes fully opaque, and its
        /// colour is copied onto child 0 and the number label. Nothing in LevelsManager reverses
        /// this look.
        /// </summary>
        private void CheckLevelButton(Transform levelButton)
        {
            // NGUI's widget alpha is the alpha of its colour, so setting it first makes the colour
            // read two lines later opaque; child 0 and the label therefore receive an opaque
            // colour too.
            levelButton.GetChild(1).GetComponent<UISprite>().alpha = 1;
            var buttonSprite = levelButton.GetChild(0).GetComponent<UISprite>();
            var color = levelButton.GetChild(1).GetComponent<UISprite>().color;
            levelButton.GetChild(2).GetComponent<UILabel>().color = color;
            buttonSprite.color = color;

        }

        /// <summary>
        /// Reads the same flags as OpenLevel, with the same 1 to 4 type numbering. An unknown
        /// typeLevel returns false, but an index outside the group's list throws rather than
        /// returning false. It needs Start to have built the lists.
        /// </summary>
        public bool GetLevelCompleted(int typeLevel, int numberLevel)
        {
            switch (typeLevel)
            {
                case 1:
                    return _takeCrystalsOpenLevels[numberLevel] == 1;
                
                case 2:
                    return _brokenRingsOpenLevels[numberLevel] == 1;
               
                case 3:
                    return _perfectGameOpenLevels[numberLevel] == 1;
                
                case 4:
                    return _highSpeedOpenLevels[numberLevel] == 1;
                
                default: 
                    return false;
            }
        }
        
        /// <summary>
        /// The translation of BTN_COUNTER_LEVELS_COMPLETED is used as a composite format string.
        /// {0} receives the saved OpenLevelsTotal, with 0 passed as the default, and {1} receives
        /// needLevels, so 7 and 20 fill those two slots. The Debug.Log call prints the raw
        /// translation and both numbers for inspection.
        /// </summary>
        public void SetInfoOnShopButton(int needLevels)
        {
            Debug.Log("'" + LocalizationManager.GetTranslation("BTN_COUNTER_LEVELS_COMPLETED") + "' " + 
                      SavingData.GetData("OpenLevelsTotal", 0) + "  " + needLevels);
            _couterLevelsLabel.text = String.Format(LocalizationManager.GetTranslation("BTN_COUNTER_LEVELS_COMPLETED"), 
                                                                    SavingData.GetData("OpenLevelsTotal", 0), needLevels);
        }

        #region Для теста
        
        /// <summary>
        /// Test hooks: each changes only the first entry of _levels, whatever its type, and only in
        /// memory; nothing is saved. Whatever reads that Level afterwards sees the new value.
        /// </summary>
        public void SetStartingSpeed(float value)
        {
            _levels[0]._startingSpeed = value;
        }
        
        public void SetMaxgSpeed(float value)
        {
            _levels[0]._maxSpeed = value;
        }

        public void SetIncreaseSpeed(float value)
        {
            _levels[0]._increaseSpeed = value;
        }
        #endregion
        
    
        #region Данные уровней
        
        /// <summary>
        /// Serializable settings for one level group, edited in the inspector through Odin
        /// attributes. FoldoutGroup sorts the fields into collapsible sections, LabelText sets the
        /// caption shown, and SuffixLabel overlays the field name. Public fields are serialized by
        /// Unity anyway, so the extra SerializeField on many of them does not change serialization.
        /// LevelsManager itself reads only _levelType, _amountLevels and the three speed fields
        /// changed by the test setters.
        /// </summary>
        [Serializable]
        public class Level
        {
            /// <summary>
            /// Decides the grid, the save key and the type number for the group; Simple groups get
            /// no buttons. GetLevelData returns the first entry of a type, so a later entry of the
            /// same type is never returned by it.
            /// </summary>
            [FoldoutGroup("Глобальные настройки группы уровней", group: 0), LabelText("Тип уровней"), 
             SuffixLabel("_levelType", Overlay = true)]        
            public ELevelType _levelType;
            
            [FoldoutGroup("Глобальные настройки группы уровней", group: 0), LabelText("Расставлять на уровнях кольца"),
             SuffixLabel("_ringIsEnabled", Overlay = true)]
            public bool _ringIsEnabled;
            
            [FoldoutGroup("Глобальные настройки группы уровней", group: 0), LabelText("Расставлять на уровнях кристаллы"),
             SuffixLabel("_crystalsEnabled", Overlay = true)]
            public bool _crystalsEnabled;
            
            [FoldoutGroup("Глобальные настройки группы уровней", group: 0), LabelText("Использовать призрака на уровнях"),
             SuffixLabel("_ghostIsEnabled", Overlay = true)]
            public bool _ghostIsEnabled;
            
            
            /// <summary>
            /// Sets how many buttons are built and the length of the default all-zero save string.
            /// Raising it pads the saved flags with zeros; lowering it leaves the extra saved flags
            /// in the list and in later saves.
            /// </summary>
            [FoldoutGroup("Глобальные настройки группы уровней", group: 0), LabelText("Количество уровней текущего типа"), 
             SuffixLabel("_amountLevels", Overlay = true)]        
            public int _amountLevels = 5;
            
            [FoldoutGroup("Глобальные настройки группы уровней", group: 0), LabelText("Количество точек на первом уровне"), 
             SuffixLabel("_amountPoints", Overlay = true)]        
            public int _amountPoints = 50;
            
            [FoldoutGroup("Глобальные настройки группы уровней", group: 0), LabelText("Увеличение количество точек на каждом следующем уровне"), 
             SuffixLabel("_amountPointsForEveryNextLevel", Overlay = true)]        
            public int _amountPointsForEveryNextLevel = 10;
            
            [FoldoutGroup("Глобальные настройки группы уровней", group: 0), LabelText("Награда за первый уровень"), 
             SuffixLabel("_reward", Overlay = true)]        
            public int _reward = 50;
            
            [FoldoutGroup("Глобальные настройки группы уровней", group: 0), LabelText("Увеличение награды за каждый следующий уровень"), 
             SuffixLabel("_rewardForveryNextLevel", Overlay = true)]        
            public int _rewardForveryNextLevel = 5;
            
            
            /// <summary>
            /// Several Min/Max pairs below start with equal defaults, 2 and 2 here, so each such
            /// pair holds a single value until it is edited.
            /// </summary>
            [Title("Общие настройки уровня"), 
             FoldoutGroup("Настройки уровня", group: 0), LabelText("Количетсов пустых точек на старте (мин)"),
             SuffixLabel("_amountFirstCleanPointsMin", Overlay = true)]
            [SerializeField]
            public int _amountFirstCleanPointsMin = 2;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Количетсов пустых точек на старте (макс)"),
             SuffixLabel("_amountFirstCleanPointsMax", Overlay = true)]
            [SerializeField]
            public int _amountFirstCleanPointsMax = 2;
            
            
            /// <summary>
            /// Title adds a heading inside the foldout; the X-axis settings of the road follow.
            /// </summary>
            [Title("Настройки по Х"), 
             FoldoutGroup("Настройки уровня", group: 0), LabelText("Смещение секции дороги по Х (мин)"), 
             SuffixLabel("_shiftXSideMin", Overlay = true)]
            [SerializeField]
            public float _shiftXSideMin = 0.5f;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Смещение секции дороги по Х (макс)"), 
             SuffixLabel("_shiftXSideMax", Overlay = true)]
            [SerializeField]
            public float _shiftXSideMax = 0.5f;
            
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Величина на которую увеличивается смещение по Х в стороны (макс)"), 
             SuffixLabel("_multipleShiftXSideFactorForMax", Overlay = true)]
            [SerializeField]
            public float _multipleShiftXSideFactorForMax = 0.02f;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Максимальное значение величины смещения по Х в стороны (макс)"), 
             SuffixLabel("_multipleShiftXSideFactorForMaxMax", Overlay = true)]
            [SerializeField]
            public float _multipleShiftXSideFactorForMaxMax = 0.45f;
            
            /// <summary>
            /// Fields without an initializer, such as this one and the next, start at 0 in a new
            /// entry.
            /// </summary>
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Величина на которую увеличивается смещение по Х в стороны (мин)"), 
             SuffixLabel("_multipleShiftXSideFactorForMin", Overlay = true)]
            [SerializeField]
            public float _multipleShiftXSideFactorForMin;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Максимальное значение величины смещения по Х в стороны (макс)"), 
             SuffixLabel("_multipleShiftXSideFactorForMinMax", Overlay = true)]
            [SerializeField]
            public float _multipleShiftXSideFactorForMinMax;            

            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Увеличение значения смещения в стороны, через количество секций"),
             SuffixLabel("_multipleShiftXSideFactorIncreaseEveryStep", Overlay = true)]
            [SerializeField]
            public int _multipleShiftXSideFactorIncreaseEveryStep = 1;
            
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Количество точек на участке пути (мин)"), 
             SuffixLabel("_amountPointsInSectionMin", Overlay = true)]
            [SerializeField]
            public int _amountPointsInSectionMin = 2;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Количество точек на участке пути (макс)"), 
             SuffixLabel("_amountPointsInSectionMax", Overlay = true)]
            [SerializeField]
            public int _amountPointsInSectionMax = 4;
            
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Амплитуда смещения точки по координате Х (мин)"),
             SuffixLabel("_shiftXPosMin", Overlay = true)]
            [SerializeField]
            public float _shiftXPosMin = 0.1f;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Амплитуда смещения точки по координате Х (макс)"),
             SuffixLabel("_shiftXPosMax", Overlay = true)]
            [SerializeField]
            public float _shiftXPosMax = 0.3f;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Величина на которую увеличивается смещение по Х (ммин)"), 
             SuffixLabel("_multipleFactorForMax", Overlay = true)]
            [SerializeField]
            public float _multipleFactorForMax = 0.01f;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Максимальное значение величины смещения по Х (макс)"), 
             SuffixLabel("_multipleFactorForMaxMax", Overlay = true)]
            [SerializeField]
            public float _multipleFactorForMaxMax = 0.4f;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Величина на которую увеличивается смещение по Х (мин)"), 
             SuffixLabel("_multipleFactorForMin", Overlay = true)]
            [SerializeField]
            public float _multipleFactorForMin;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Максимальное значение величины смещения по Х (ммакс)"), 
             SuffixLabel("_multipleFactorForMinMax", Overlay = true)]
            [SerializeField]
            public float _multipleFactorForMinMax;

            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Увеличение значения смещения через количество секций"), 
             SuffixLabel("_multipleFactorIncreaseEveryStep", Overlay = true)]
            [SerializeField]
            public int _multipleFactorIncreaseEveryStep = 1;


            /// <summary>
            /// This field and the next one share one caption, so in the inspector only the overlaid
            /// field name tells them apart.
            /// </summary>
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Стартовое значение количества секций, после окторого начинается смещения из стороны в сторону минуя центр (мин)"),
             SuffixLabel("_startingShiftExtremeSideMin", Overlay = true)]
            [SerializeField]
            public int _startingShiftExtremeSideMin = 5;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Стартовое значение количества секций, после окторого начинается смещения из стороны в сторону минуя центр (мин)"),
             SuffixLabel("_startingShiftExtremeSideMax", Overlay = true)]
            [SerializeField]
            public int _startingShiftExtremeSideMax = 5;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Периодичность смещения из стороны в сторону минуя центр (мин)"),
             SuffixLabel("_shiftExtremeSideMin", Overlay = true)]
            [SerializeField]
            public int _shiftExtremeSideMin = 10;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Периодичность смещения из стороны в сторону минуя центр (макс)"),
             SuffixLabel("_shiftExtremeSideMax", Overlay = true)]
            [SerializeField]
            public int _shiftExtremeSideMax = 12;


            /// <summary>
            /// Title starts the Z-axis subsection within the same level-settings foldout.
            /// </summary>
            [Title("Настройки по Z"), 
             FoldoutGroup("Настройки уровня", group: 0), LabelText("Расстояние между точками по Z (мин)"), 
             SuffixLabel("_shiftZPosMin", Overlay = true)]
            [SerializeField]
            public float _shiftZPosMin = 10f;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Расстояние между точками по Z (макс)"), 
             SuffixLabel("_shiftZPosMax", Overlay = true)]
            [SerializeField]
            public float _shiftZPosMax = 12f;
            
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Увеличение значения смещения по Z через количество секций"),
             SuffixLabel("_multipleZFactorIncreaseEveryStep", Overlay = true)]
            [SerializeField]
            public int _multipleZFactorIncreaseEveryStep = 2;
            
            /// <summary>
            /// The four Z factor fields below have no initializer, so a new entry starts with all
            /// of them at 0.
            /// </summary>
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Величина на которую увеличивается смещение по Z (мин)"), 
             SuffixLabel("_multipleZFactorForMin", Overlay = true)]
            [SerializeField]
            public float _multipleZFactorForMin;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Максимальное значение величины смещения по Z (мин)"), 
             SuffixLabel("_multipleZFactorForMinMax", Overlay = true)]
            [SerializeField]
            public float _multipleZFactorForMinMax;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Величина на которую увеличивается смещение по Z (макс)"), 
             SuffixLabel("_multipleZFactorForMax", Overlay = true)]
            [SerializeField]
            public float _multipleZFactorForMax;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Максимальное значение величины смещения по Z (макс)"), 
             SuffixLabel("_multipleZFactorForMaxMax", Overlay = true)]
            [SerializeField]
            public float _multipleZFactorForMaxMax;


            /// <summary>
            /// These two share the caption used for _shiftExtremeSideMin and _shiftExtremeSideMax;
            /// the suffix with the field name is what distinguishes them.
            /// </summary>
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Периодичность смещения из стороны в сторону минуя центр (мин)"),
             SuffixLabel("_shiftZExtremeSideMin", Overlay = true)]
            [SerializeField]
            public int _shiftZExtremeSideMin = 20;
            
            [FoldoutGroup("Настройки уровня", group: 0), LabelText("Периодичность смещения из стороны в сторону минуя центр (макс)"),
             SuffixLabel("_shiftZExtremeSideMax", Overlay = true)]
            [SerializeField]
            public int _shiftZExtremeSideMax = 20;

            
            /// <summary>
            /// Player settings start here in their own foldout; the label texts are the only
            /// description of these values in LevelsManager.
            /// </summary>
            [FoldoutGroup("Настройки игрока", group: 0), LabelText("Величина смещения игрока для начисления очков"), 
             SuffixLabel("_pointsSpeedFactor", Overlay = true)]
            [SerializeField]
            public float _pointsSpeedFactor = 10f;
            
            /// <summary>
            /// _startingSpeed, _maxSpeed and _increaseSpeed are the fields the test setters
            /// overwrite on the first entry of _levels.
            /// </summary>
            [FoldoutGroup("Настройки игрока", group: 0), LabelText("Скорость на старте"), 
             SuffixLabel("_startingSpeed", Overlay = true)]
            public float _startingSpeed = 20f;
            
            [FoldoutGroup("Настройки игрока", group: 0), LabelText("Максимальная скорость"), 
             SuffixLabel("_maxSpeed", Overlay = true)]
            [SerializeField]
            public float _maxSpeed = 40f;
            
            [FoldoutGroup("Настройки игрока", group: 0), LabelText("Значение увеличения скорости"), 
             SuffixLabel("_increaseSpeed", Overlay = true)]
            [SerializeField]
            public float _increaseSpeed = 0.15f;
            
            [FoldoutGroup("Настройки игрока", group: 0), LabelText("Количество шагов для увеличения скорости на старте"), 
             SuffixLabel("_startingStepsToSpeedUp", Overlay = true)]
            [SerializeField]
            public int _startingStepsToSpeedUp = 1;
            
            [FoldoutGroup("Настройки игрока", group: 0), LabelText("Количество шагов для увеличения скорости"), 
             SuffixLabel("_amountStepsToSpeedUp", Overlay = true)]
            [SerializeField]
            public int _amountStepsToSpeedUp = 1;
            
            [FoldoutGroup("Настройки игрока", group: 0), LabelText("Амплитуда смещения в стороны"), 
             SuffixLabel("_shiftingValue", Overlay = true)]
            [SerializeField]
            public float _shiftingValue = 0.8f;
            
            [FoldoutGroup("Настройки игрока", group: 0), LabelText("Скорость затухания смещения в стороны"), 
             SuffixLabel("_shiftingSpeed", Overlay = true)]
            [SerializeField]
            public float _shiftingSpeed = 35f;
                       
            /// <summary>
            /// Title opens a combo subsection inside the player foldout.
            /// </summary>
            [Title("Комбо"), 
             FoldoutGroup("Настройки игрока", group: 0), LabelText("Значение на которое увеличивается кольцо"), 
             SuffixLabel("_comboScaleFactor", Overlay = true)]
            [SerializeField]
            public float _comboScaleFactor = 0.01f;
            
            [FoldoutGroup("Настройки игрока", group: 0), LabelText("Максимальный размер кольца"), 
             SuffixLabel("_maximalScale", Overlay = true)]
            [SerializeField]
            public float _maximalScale = 1.2f;


            /// <summary>
            /// Ring settings follow in their own foldout. The chain-length pair defaults to 1 and
            /// 2, and the interval pair further down to 6 and 12.
            /// </summary>
            [FoldoutGroup("Настройки колец", group: 0), LabelText("Количество колец в одной цепочке (мин)"), 
             SuffixLabel("_chainRingsLenghtMin", Overlay = true)]
            [SerializeField]
            public int _chainRingsLenghtMin = 1;
            
            [FoldoutGroup("Настройки колец", group: 0), LabelText("Количество колец в одной цепочке (макс)"), 
             SuffixLabel("_chainRingsLenghtMax", Overlay = true)]
            [SerializeField]
            public int _chainRingsLenghtMax = 2;
            
            [FoldoutGroup("Настройки колец", group: 0), LabelText("Расстояние между кольцами в одной цепочке"), 
             SuffixLabel("_distanceBetweenRingsInChain", Overlay = true)]
            [SerializeField]
            public int _distanceBetweenRingsInChain = 2;
            
            [FoldoutGroup("Настройки колец", group: 0), LabelText("Интервал между цепочками (мин)"), 
             SuffixLabel("_intervalBetweenChainsRingsMin", Overlay = true)]
            [SerializeField]
            public int _intervalBetweenChainsRingsMin = 6;
            
            [FoldoutGroup("Настройки колец", group: 0), LabelText("Интервал между цепочками (макс)"), 
             SuffixLabel("_intervalBetweenChainsRingsMax", Overlay = true)]
            [SerializeField]
            public int _intervalBetweenChainsRingsMax = 12;

            [FoldoutGroup("Настройки колец", group: 0), LabelText("Количество очков за первое кольцо"), 
             SuffixLabel("_scoreFirstRing", Overlay = true)]
            [SerializeField]
            public int _scoreFirstRing = 5;
            
            [FoldoutGroup("Настройки колец", group: 0), LabelText("Значение увеличения очков за кольца"), 
             SuffixLabel("_scoresPerRing", Overlay = true)]
            [SerializeField]
            public int _scoresPerRing = 5;
            
            [FoldoutGroup("Настройки колец", group: 0), LabelText("Максимальное количетво комбо-колец за которые дают очки"), 
             SuffixLabel("_comboRingsMaximal", Overlay = true)]
            [SerializeField]
            public int _comboRingsMaximal = 10;
            
            [FoldoutGroup("Настройки колец", group: 0), LabelText("Начальный размер кольца"), 
             SuffixLabel("_initialSizeRings", Overlay = true)]
            [SerializeField]
            public float _initialSizeRings = 0.95f;
            
            [FoldoutGroup("Настройки колец", group: 0), LabelText("Значение на которое увеличивается кольцо при комбо"), 
             SuffixLabel("_scaleFactor", Overlay = true)]
            [SerializeField]
            public float _scaleFactor = 0.04f;
            
            [FoldoutGroup("Настройки колец", group: 0), LabelText("Максимальный размер кольца"), 
             SuffixLabel("_scaleFactorMax", Overlay = true)]
            [SerializeField]
            public float _scaleFactorMax = 1.5f;

            /// <summary>
            /// Crystal settings follow in their own foldout. The chain-length pair defaults to 2
            /// and 6, and the interval pair to 3 and 8.
            /// </summary>
            [FoldoutGroup("Настройки кристаллов", group: 0), LabelText("Количество кристаллов в одной цепочке (мин)"), 
             SuffixLabel("_chainCoinsLenghtMin", Overlay = true)]
            [SerializeField]
            public int _chainCoinsLenghtMin = 2;
            
            [FoldoutGroup("Настройки кристаллов", group: 0), LabelText("Количество кристаллов в одной цепочке (макс)"), 
             SuffixLabel("_chainCoinsLenghtMax", Overlay = true)]
            [SerializeField]
            public int _chainCoinsLenghtMax = 6;
            
            [FoldoutGroup("Настройки кристаллов", group: 0), LabelText("Интервал между цепочками"), 
             SuffixLabel("_intervalBetweenChainsCoinsMin", Overlay = true)]
            [SerializeField]
            public int _intervalBetweenChainsCoinsMin = 3;

            [FoldoutGroup("Настройки кристаллов", group: 0), LabelText("Интервал между цепочками"),
             SuffixLabel("_intervalBetweenChainsCoinsMax", Overlay = true)]
            [SerializeField]
            public int _intervalBetweenChainsCoinsMax = 8;
            
            /// <summary>
            /// This field and the next share the caption ending in (макс), so the overlaid field
            /// name is what separates the Min from the Max field in the inspector.
            /// </summary>
            [FoldoutGroup("Настройки кристаллов", group: 0), LabelText("Смещение по Х (макс)"), 
             SuffixLabel("_shiftXCoinsMin", Overlay = true)]
            [SerializeField]
            public float _shiftXCoinsMin = 0.45f;
            
            [FoldoutGroup("Настройки кристаллов", group: 0), LabelText("Смещение по Х (макс)"), 
             SuffixLabel("_shiftXCoinsMax", Overlay = true)]
            [SerializeField]
            public float _shiftXCoinsMax = 0.45f;
            
            [FoldoutGroup("Настройки кристаллов", group: 0), LabelText("Количество повторений смещения в одну сторону"), 
             SuffixLabel("_shiftSideCoinsMax", Overlay = true)]
            [SerializeField]
            public int _shiftSideCoinsMax = 2;

            #endregion
        }
    }
   
}
