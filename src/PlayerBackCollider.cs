/*
 * Hides the ring whose child collider touches the player's rear collider, only during the Game
 * state, passing false for RingBroken and true for RingCollect.
 */
using UnityEngine;

namespace QuadaNex
{
	public class PlayerBackCollider : MonoBehaviour
	{
		private GameController _gameController;
		private RingsManager _ringsManager;

		private void Start()
		{
			_gameController = MonoSingleton<GameController>.Instance;
			_ringsManager = MonoSingleton<RingsManager>.Instance;
		}
		private void OnTriggerEnter(Collider sender)
		{
			if(_gameController.GameState == EGameState.Game)
			{
				switch(sender.tag)
				{
					case "RingBroken":
						// Ring colliders sit on a child object, so the parent is what gets hidden.
						_ringsManager.HideRing(sender.transform.parent.gameObject, false);
						break;
					case "RingCollect":
						_ringsManager.HideRing(sender.transform.parent.gameObject, true);
						break;
				}
			}
		}
	}
}
