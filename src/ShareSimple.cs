/*
 * Starts share flows whose callback ignores the result, so these shares grant nothing.
 */
using System.Collections;
using QuadaNex;
using UnityEngine;

namespace QuadaNex
{
	public class ShareSimple : MonoSingleton<ShareSimple>
	{
		public void GetShareReward()
		{
			ShareController.Instance.ShowShare(RewardShare);
		}

		public void GetFastShareReward()
		{
			// A fast share captures the current screen at once, with hiScores false for that
			// share.
			ShareController.Instance.ShowShare(RewardShare,true,false,false);
		}
		

		private void RewardShare(bool reward)
		{
		}

		IEnumerator RewardShareAction()
		{
			yield return new WaitForSeconds(0.25f);
		}
	}
}
