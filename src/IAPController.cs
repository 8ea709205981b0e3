/*
 * Tracks the no-ads purchase in a static flag that Init loads from saved data, so the flag is set
 * as soon as MonoSingleton wakes or first finds the component. NoAds and RestoreTransactions go
 * through the store, and on success both reach OnNoAdsPurchased, which sets the flag, saves it and
 * hides the purchase buttons and the banners. Start hides the buttons when the flag was already
 * saved.
 */
using Services;
using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// The no-ads purchase: bought or restored through the store, saved, and known before the
    /// preloader starts.
    /// </summary>
    public class IAPController : MonoSingleton<IAPController>
    {
        [SerializeField] private string _noAdsProduct = "no_ads";

        public static bool NoAdsPurchased { get; private set; }

        public override void Init()
        {
            base.Init();

            // A missing or tampered saved value reads as 0, meaning not bought.
            NoAdsPurchased = SavingData.GetData("NoAdsPurchased", 0) == 1;
        }

        private void Start()
        {
            if (NoAdsPurchased)
            {
                GUIController.Instance.HideIAPButtons();
            }
        }

        public void NoAds()
        {
            Store.Purchase(_noAdsProduct, paid =>
            {
                if (paid)
                {
                    OnNoAdsPurchased();
                }
            });
        }

        public void RestoreTransactions()
        {
            Store.Restore(product =>
            {
                if (product == _noAdsProduct)
                {
                    OnNoAdsPurchased();
                }
            });
        }

        private void OnNoAdsPurchased()
        {
            NoAdsPurchased = true;
            SavingData.SetData("NoAdsPurchased", 1);
            GUIController.Instance.HideIAPButtons();
            AdsController.Instance.HideBanners();
        }
    }
}
