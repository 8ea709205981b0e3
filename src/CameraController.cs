/*
 * Picks the camera's field of view once from the screen's height-to-width ratio. Then, while
 * shifting is enabled and the game is running, it slides the camera sideways with a position tween
 * whenever the player's model leaves or re-enters a central band. Start must run before Update,
 * because it caches the player's first child as the tracked model and its second child as the
 * camera holder with its tween. ResetCameraPosition stops the tween and puts the holder back at
 * its local origin.
 */
using UnityEngine;

namespace QuadaNex
{
    public class CameraController : MonoSingleton<CameraController>
    {
        [SerializeField] private Camera _camera;

        [SerializeField] private bool _useShiftCamera = false;
        [SerializeField] private float _xPlayerPosition = 1;
        [SerializeField] private float _xCameraPosition = 1;

        private Transform _playerTransform;
        private Transform _cameraTransform;

        private TweenPosition _cameraTweenPosition;
        private int _cameraPosition = 0;

        private GameController _gameController;

        private void Start()
        {
            SetFieldOfWiev();

            _gameController = MonoSingleton<GameController>.Instance;

            _playerTransform = MonoSingleton<PlayerController>.Instance.transform.GetChild(0);
            _cameraTransform = MonoSingleton<PlayerController>.Instance.transform.GetChild(1);
            _cameraTweenPosition = _cameraTransform.GetComponent<TweenPosition>();
        }

        private void SetFieldOfWiev()
        {
            float height = Screen.height;
            float width = Screen.width;

            // The ratio is truncated to an integer percentage, so only exact matches reach a case.
            // A 2048 by 1536 portrait screen gives 133.33, which truncates to 133 and a field of
            // view of 61. A 1920 by 1080 screen gives 177 and falls to the default of 76.
            int ratio = (int)((height / width) * 100);

            switch (ratio)
            {
                case 216:
                    _camera.fieldOfView = 87;
                    break;

                case 133:
                    _camera.fieldOfView = 61;
                    break;

                case 150:
                    _camera.fieldOfView = 67;
                    break;

                default:
                    _camera.fieldOfView = 76;
                    break;
            }

            // The viewport is set to cover the whole screen.
            _camera.rect = new Rect(0, 0, 1, 1);
        }

        private void Update()
        {
            if (_useShiftCamera)
            {
                if (_gameController.GameState == EGameState.Game)
                {
                    // _cameraPosition holds the zone the camera was last sent to (0 centre, -1
                    // left, 1 right). Each tween therefore starts once per zone change rather than
                    // every frame.
                    if(_cameraPosition != 0)
                    {
                        // With _xPlayerPosition at 1, a model x of 0.4 sends the camera back to
                        // centre. An x of exactly 1 or -1 matches no zone, and the camera stays
                        // where it is.
                        if (_playerTransform.localPosition.x > -_xPlayerPosition && _playerTransform.localPosition.x < _xPlayerPosition)
                        {
                            // Starting from the current local position lets a new target take over
                            // mid-tween without a jump. Only to.x changes, so y and z keep the
                            // tween's earlier target.
                            _cameraTweenPosition.from = _cameraTransform.localPosition;
                            _cameraTweenPosition.to.x = 0;
                            // Resetting the factor to 0 makes PlayForward run the whole way from
                            // the new from value.
                            _cameraTweenPosition.tweenFactor = 0;
                            _cameraTweenPosition.PlayForward();

                            _cameraPosition = 0;
                            return;
                        }
                    }

                    if (_cameraPosition != -1)
                    {
                        if (_playerTransform.localPosition.x < -_xPlayerPosition)
                        {
                            _cameraTweenPosition.from = _cameraTransform.localPosition;
                            _cameraTweenPosition.to.x = -_xCameraPosition;
                            _cameraTweenPosition.tweenFactor = 0;
                            _cameraTweenPosition.PlayForward();
                            _cameraPosition = -1;
                            return;
                        }
                    }

                    if (_cameraPosition != 1)
                    {
                        if (_playerTransform.localPosition.x > _xPlayerPosition)
                        {
                            _cameraTweenPosition.from = _cameraTransform.localPosition;
                            _cameraTweenPosition.to.x = _xCameraPosition;
                            _cameraTweenPosition.tweenFactor = 0;
                            _cameraTweenPosition.PlayForward();
                            _cameraPosition = 1;
                        }
                    }
                }
            }
        }

        public void ResetCameraPosition()
        {
            // The tween is disabled first so it cannot overwrite the zeroed position on its next
            // update.
            _cameraTweenPosition.enabled = false;

            _cameraTweenPosition.to.x = 0;
            _cameraTweenPosition.tweenFactor = 0;
            _cameraTransform.localPosition = Vector3.zero;
        }
    }
}
