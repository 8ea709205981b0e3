/*
 * Routes each trigger contact on the player's main collider, during the Game state only, by the
 * touched collider's tag to world, ring, coin, ghost, GUI and player-controller calls; other tags
 * are ignored. Start caches the singleton instances these calls go through.
 */
using UnityEngine;

namespace QuadaNex
{
	public class PlayerCollider : MonoBehaviour
	{
		private GameController _gameController;
		private WorldManager _worldManager;
		private GUIController _guiController;
		private RingsManager _ringsManager;
		private CoinsManager _coinsManager;
		private GhostPlayer _ghostPlayer;
		private PlayerController _playerController;

		private void Start()
		{
			_gameController = MonoSingleton<GameController>.Instance;
			_worldManager = MonoSingleton<WorldManager>.Instance;
			_guiController = MonoSingleton<GUIController>.Instance;
			_ringsManager = MonoSingleton<RingsManager>.Instance;
			_coinsManager = MonoSingleton<CoinsManager>.Instance;
			_ghostPlayer = MonoSingleton<GhostPlayer>.Instance;
			_playerController = MonoSingleton<PlayerController>.Instance;
		}
		private void OnTriggerEnter(Collider sender)
		{
			// Contacts in any other state are dropped without effect.
			if(_gameController.GameState == EGameState.Game)
			{
				switch(sender.tag)
				{
					case "Tube":
						_worldManager.GameOver();
						break;
					case "Point":
						_worldManager.DespawnPoint(sender.transform);
						break;
					case "RingBroken":
						// Ring and coin colliders are children, so their parent object is passed
						// on as the ring or coin itself.
						_ringsManager.HideRing(sender.transform.parent.gameObject, false);
						MonoSingleton<SoundController>.Instance.PlayOneShotClip(SoundController.EAudioChanel.Sounds, 1);
						_playerController.OnBrokenRing();
						break;
					case "RingCollect":
						// A collected ring is dragged here, while the rear collider hides it
						// instead.
						_ringsManager.DragRing(sender.transform.parent.gameObject);
						_playerController.OnCollectRing();
						break;
					case "CoinBroken":
						_coinsManager.HideCoin(sender.transform.parent.gameObject);
						break;
					case "CoinCollect":
						_playerController.OnCrysralCollect(sender.transform.parent);
						_coinsManager.DragCoin(sender.transform.parent.gameObject);
						break;
					case "Ghost":
						// The ghost bonus of 1000 goes to both score and multiplier before the
						// ghost is removed.
						_guiController.AddScore(1000, true);
						_guiController.UpdateMultiplier(1000);
						_ghostPlayer.Destawn();
						break;
					case "EndLevel":
						_worldManager.LevelComplet();
						break;
				}
			}
		}
	}
}
