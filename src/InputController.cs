using System.Collections;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// Where the player's input lands: a drag of the ring starts or resumes the run, and the back
    /// key closes the screen that is open.
    /// </summary>
    public class InputController : MonoSingleton<InputController>
    {
        [SerializeField] private QuickDrag _ringDrag;

        private GameController _gameController;

        private void Start()
        {
            _gameController = MonoSingleton<GameController>.Instance;
            _ringDrag.onDragStart += OnRingDragStart;
        }

        /// <summary>
        /// The run waits for a drag after Play, after a continue, in the tutorial and after a
        /// pause; in the menu the drag reaches the ring only once Play has turned the menu's
        /// swipe area off.
        /// </summary>
        private void OnRingDragStart()
        {
            switch (_gameController.GameState)
            {
                case EGameState.Menu:
                    MonoSingleton<PlayerController>.Instance.StartGame();
                    break;
                case EGameState.GameContinue:
                    MonoSingleton<GUIController>.Instance.GameContinue();
                    break;
                case EGameState.Tutorial:
                case EGameState.Pause:
                    break;
                default:
                    return;
            }

            _gameController.GameState = EGameState.Game;
            MonoSingleton<SoundController>.Instance.PlayMusic();
        }

        /// <summary>
        /// Started as a screen opens, before its state is set; while that state lasts, the back
        /// key closes the screen through the handler of its close button, on the spinner only
        /// once its video and spin are over, as its close button is hidden until then.
        /// </summary>
        public IEnumerator EscapeButtonCoroutine()
        {
            yield return null;

            var screen = _gameController.GameState;
            while (_gameController.GameState == screen)
            {
                bool spinnerBusy = (screen == EGameState.SpinnerMenu || screen == EGameState.SpinnerGameOver)
                    && MonoSingleton<SpinnerVideoReward>.Instance.VideoInView;
                if (Input.GetKeyDown(KeyCode.Escape) && !spinnerBusy)
                {
                    var gui = MonoSingleton<GUIController>.Instance;
                    switch (screen)
                    {
                        case EGameState.Shop:
                            gui.OnShopCloseToMenuButton(false);
                            break;
                        case EGameState.SpinnerMenu:
                        case EGameState.SpinnerGameOver:
                            gui.OnSpinnerHideButton();
                            break;
                        case EGameState.GameOver:
                            gui.OnGameOverCloseButton();
                            break;
                    }
                    yield break;
                }
                yield return null;
            }
        }
    }
}
