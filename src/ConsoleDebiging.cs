/*
 * Registers this class's static methods as console commands when the singleton initializes. Each
 * command reaches its target through that target's singleton instance or a static call.
 */
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QuadaNex
{
    public class ConsoleDebiging : MonoSingleton<ConsoleDebiging>
    {
        public override void Init()
        {
            base.Init();

            CommandHandlers.RegisterCommandHandlers(typeof(ConsoleDebiging));
        }

        [CommandHandler(Description = "Сброс всех данных")]
        private static void ResetAllData()
        {
            // Wipes every PlayerPrefs entry and reloads the first scene in the build, so startup
            // runs again with empty prefs.
            PlayerPrefs.DeleteAll();
            SceneManager.LoadScene(0);
        }

        [CommandHandler(Description = "Проверка рекламы Heyzap")]
        private static void MediationTest()
        {
            MonoSingleton<AdsController>.Instance.MediationTest();
        }

        [CommandHandler(Description = "Добавить кристаллов")]
        private static void AddCrystalls(int value)
        {
            // Uses the same UpdateCoins call as a pickup, which passes 1.
            MonoSingleton<GUIController>.Instance.UpdateCoins(value);
        }

        [CommandHandler(Description = "Показать кетчап промо (позиция по Х, позиция по У)")]
        private static void KetchappSquareShow(float xPos, float yPos)
        {
            KetchappPromo.ShowKetchappSquare(xPos, yPos);
        }

        [CommandHandler(Description = "Убрать кетчап промо")]
        private static void KetchappSquareHide()
        {
            // Removes the shown promo square, then fetches a new one.
            KetchappPromo.RemoveKetchappSquare();
            KetchappPromo.FetchKetchappSquare();
        }

        [CommandHandler(Description = "Показать разрешение экрана")]
        private static void GetScreenResolution()
        {
            // Height is printed first: a 1080 by 1920 portrait screen logs "Screen resolution 1920
            // * 1080".
            Debug.Log(string.Format("Screen resolution {0} * {1}", Screen.height, Screen.width));
        }

        [CommandHandler(Description = "Показать данные дебага")]
        private static void ShowDebugData()
        {
            MonoSingleton<WorldManager>.Instance.ShowDebugData();
        }

        [CommandHandler(Description = "Спрятать данные дебага")]
        private static void HideDebugData()
        {
            MonoSingleton<WorldManager>.Instance.HideDebugData();
        }

        [CommandHandler(Description = "Скорость игрока на старте")]
        private static void SetStartingSpeed(float value)
        {
            // Each of the three speed commands passes its value straight to LevelsManager.
            MonoSingleton<LevelsManager>.Instance.SetStartingSpeed(value);
        }

        [CommandHandler(Description = "Максимальная скорость игрока")]
        private static void SetMaxgSpeed(float value)
        {
            MonoSingleton<LevelsManager>.Instance.SetMaxgSpeed(value);
        }
        [CommandHandler(Description = "Значение увеличения скорости игрока")]
        private static void SetIncreaseSpeed(float value)
        {
            MonoSingleton<LevelsManager>.Instance.SetIncreaseSpeed(value);
        }
    }
}
