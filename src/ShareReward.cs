/*
 * Offers a crystal reward for sharing, and the amount drops after each claim. Start loads the
 * amount, defaulting to the maximum, and writes "+amount" into three labels. GetShareReward opens
 * the reward share with AfterGetShareReward as the callback. On true it frees slot 0, shows the
 * fake reward and plays a clip. After 1.5 s RewardShareAction spawns the crystals and saves the
 * lowered amount, and AfterRewardShareAction refreshes the labels.
 */
using UnityEngine;

namespace QuadaNex
{
    public class ShareReward : MonoSingleton<ShareReward>
	{
		[SerializeField] private int _shareRewardMin = 5;

		[SerializeField] private int _shareRewardMax = 40;

		[SerializeField] private int _shareRewardStep = 5;

		[SerializeField] private Transform _buttonTransform;

		[SerializeField] private UILabel _labelBeforePrice;

		[SerializeField] private UILabel _labelBeforePriceKFake;

		[SerializeField] private UILabel _labelAfterPrice;

		[SerializeField] private GameObject _fakeShareReward;

		private int _shareRewardValue;
		/// <summary>
		/// Only a share started by GetShareReward can grant the reward; a false result clears it.
		/// </summary>
		private bool isReward;

		private Vector3 _buttonPosition;

		void Start()
		{
			_shareRewardValue = EncryptedPlayerPrefs.GetInt("ShareReward", _shareRewardMax);

			_labelBeforePrice.text =
			_labelBeforePriceKFake.text =
			_labelAfterPrice.text = "+" + _shareRewardValue;
        }

		public void GetShareReward()
		{
			isReward = true;
			ShareController.Instance.ShowShare(AfterGetShareReward, false, true, true);
        }

		private void AfterGetShareReward(bool reward)
		{
			if (isReward)
			{
				if (reward)
				{
					// Saved so the crystals start from the button's position.
					_buttonPosition = _buttonTransform.position;
					GUIGameOver.Instance.FreeSlot(0);
					_fakeShareReward.SetActive(true);
					SoundController.Instance.PlayClip(4);
					Invoke("RewardShareAction", 1.5f);
				}
				else
				{
					isReward = false;
				}
			}
		}

		public void RewardShareAction()
		{  
			_fakeShareReward.SetActive(false);

            // AfterRewardShareAction is passed as the callback that resets the flag and relabels.
            GUICoinsManager.Instance.CreateCrystalls(AfterRewardShareAction, _shareRewardValue, _buttonPosition, 15);

            // Example with defaults: 40 becomes 35 and then drops by 5 per claim; at 5 the clamp
            // keeps it at 5.
            _shareRewardValue = Mathf.Clamp(_shareRewardValue - _shareRewardStep, _shareRewardMin,_shareRewardMax);

            SavingData.SetData("ShareReward", _shareRewardValue);
        }

		public void AfterRewardShareAction()
		{
			isReward = false;
			GUIGameOver.Instance.ReplaceNewSkinButton();

			_labelBeforePrice.text =
			_labelBeforePriceKFake.text =
			_labelAfterPrice.text = "+" + _shareRewardValue;
		}
	}
}
