/*
 * Holds the game state and runs startup. Init caps the frame rate at 60, configures the encrypted
 * prefs, writes first-run defaults and leaves GameState at GameOver. Start marks the game as
 * running and schedules PostInitialize 1.3 seconds later. PostInitialize connects tenjin with
 * opt-in or opt-out taken from the promo consent, and only then moves GameState to Menu. The
 * static flags can be read without going through the instance.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace QuadaNex
{
    public class GameController : MonoSingleton<GameController>
    {
        public EGameState GameState { get; set; }

        public static bool _gameIsRun = false;

        public static bool _hapticIsEnabled = false;

        [InfoBox("Сборка с тестовыми данными (хейзапа, геймцентра, инапов)", InfoMessageType.Warning)]
        public bool _testBuild = false;

        [FoldoutGroup("Настройка безопасности сохранений")]
        [InfoBox("Главный ключ шифрования", InfoMessageType.None)]
        [SerializeField] private string _playerPrefsPrivatKey;

        [FoldoutGroup("Настройка безопасности сохранений")]
        [InfoBox("Список ключей шифрования", InfoMessageType.None)]
        [SerializeField] private string[] _playerPrefsKeys;

        [InfoBox("Текущая версия игры", InfoMessageType.None)]
        [SerializeField] private int _currentVersion = 1;

        [InfoBox("Количество простых скинов", InfoMessageType.None)]
        [SerializeField] private int _totalCommonSkins = 10;
        [InfoBox("Количество особых скинов", InfoMessageType.None)]
        [SerializeField] private int _totalRareSkins = 10;
        [InfoBox("Количество скинов за уровни", InfoMessageType.None)]
        [SerializeField] private int _totalLevelsSkins = 10;
        [InfoBox("Количество скинов за видео", InfoMessageType.None)]
        [SerializeField] private int _totalVideoSkins = 10;

        public override void Init()
        {
            base.Init();

            Application.targetFrameRate = 60;

            CheckSaveData();

            GameState = EGameState.GameOver;
        }
        
        private void Start()
        {
            _gameIsRun = true;

            Invoke("PostInitialize", 1.3f);
        }

        /// <summary>
        /// Tracking consent follows the promo's GDPR opt-in answer and is set before Connect.
        /// </summary>
        private void PostInitialize()
        {
            BaseTenjin tenjin = Tenjin.getInstance("YOUR_TENJIN_API_KEY");

            if (KetchappPromo.IsKetchappGdprOptin())
            {
                tenjin.OptIn();
            }
            else
            {
                tenjin.OptOut();
            }

            tenjin.Connect();

            GameState = EGameState.Menu;
        }

        private void CheckSaveData()
        {
            // The private key and key list are copied into EncryptedPlayerPrefs before the first
            // HasKey, so the reads and writes that follow use them.
            EncryptedPlayerPrefs.SetPrivatKey = _playerPrefsPrivatKey;
            EncryptedPlayerPrefs.keys = new string[_playerPrefsKeys.Length];
            for (int i = 0; i < _playerPrefsKeys.Length; i++)
            {
                EncryptedPlayerPrefs.keys[i] = _playerPrefsKeys[i];
            }

            if (EncryptedPlayerPrefs.HasKey("GameVersion"))
            {
                // The stored version only moves upward. A stored 2 with _currentVersion 3 becomes
                // 3, while a stored 3 with _currentVersion 2 stays 3.
                if (_currentVersion > EncryptedPlayerPrefs.GetInt("GameVersion"))
                {
                    EncryptedPlayerPrefs.SetInt("GameVersion", _currentVersion);
                }
            }
            else
            {
                // With no stored version this counts as a first run, and every default below is
                // written.
                SavingData.SetData("CounterSteps", 4321);
                SavingData.SetData("GameVersion", _currentVersion);
                SavingData.SetData("FirstRun", 1);
                SavingData.SetData("Tutorial", 1);
                SavingData.SetData("SoundEnable", 1);
                SavingData.SetData("MusicEnable", 1);
                SavingData.SetData("EnvironmentColor", 0);
                SavingData.SetData("BestScore", 0);
                SavingData.SetData("Coins", 0);
                SavingData.SetData("HapticEnable", 1);
                SavingData.SetData("ExclamationPointLevels", 1);

                // Each skin group stores its size and a comma list with one entry per skin. Only
                // the common list starts with "1" as its first entry.
                SavingData.SetData("TotalCommonSkins", _totalCommonSkins);
                SavingData.SetData("OpenCommonSkins", generateEmptySkinsList(_totalCommonSkins, "1"));

                SavingData.SetData("TotalRareSkins", _totalRareSkins);
                SavingData.SetData("OpenRareSkins", generateEmptySkinsList(_totalRareSkins, "0"));

                SavingData.SetData("TotalLevelsSkins", _totalLevelsSkins);
                SavingData.SetData("OpenLevelsSkins", generateEmptySkinsList(_totalLevelsSkins, "0"));

                SavingData.SetData("TotalVideosSkins", _totalVideoSkins);
                SavingData.SetData("OpenVideosSkins", generateEmptySkinsList(_totalVideoSkins, "0"));

                SavingData.SetData("SpinnerIsUse", 1);
                SavingData.SetData("NightMode", 0);
            }
        }

        /// <summary>
        /// Appends ",0" once for each skin after the first. totalSkins 3 with "1" gives "1,0,0",
        /// and totalSkins 1 or less returns openSkins unchanged.
        /// </summary>
        private string generateEmptySkinsList(int totalSkins, string openSkins)
        {
            for (int i = 1; i < totalSkins; i++)
            {
                openSkins = openSkins + ",0";
            }

            return openSkins;
        }
    }
}
