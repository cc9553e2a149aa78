using System.Collections.Generic;
using PSUI;
using StandIn;
using strange.extensions.signal.impl;
using UnityEngine;

namespace velrabex
{
    /// <summary>
    /// In-app purchases through the store: prices, purchases answered by PurchaseCompletedSignal
    /// (success, product id), and the restore of earlier purchases answered by
    /// RestoreCompletedSignal while the wait dialog shows.
    /// </summary>
    public class IAPService
    {
        private const string INFINITY_CUBES = "infinity_cubes";

        /// <summary>
        /// Products the shop sells, true for the consumable ones. Only the unlimited lives
        /// (infinity_cubes) stay owned and come back with a restore.
        /// </summary>
        private static readonly Dictionary<string, bool> PRODUCTS = new Dictionary<string, bool>
        {
            { "500_cubes", true },
            { INFINITY_CUBES, false },
            { "6_boosters", true },
            { "30_boosters", true },
            { "100_boosters", true },
        };

        public readonly Signal<bool, string> PurchaseCompletedSignal = new Signal<bool, string>();

        public readonly Signal<ProcessResult> RestoreCompletedSignal = new Signal<ProcessResult>();

        private bool _isInitialized;

        [Inject]
        public BuyPowerUpsSignal BuyPowerUpsSignal { get; private set; }

        public void Init()
        {
            Store.Initialize(MainConfig.GOOGLEPLAY_APP_KEY, PRODUCTS, success =>
            {
                _isInitialized = success;
                Debug.Log("IAPService initialized: " + success);
            });
        }

        public bool IsAvailable()
        {
            return _isInitialized;
        }

        public bool TryGetPrice(string productId, out string price)
        {
            price = _isInitialized ? Store.GetPrice(productId) : null;
            return price != null;
        }

        public void Purchase(string productId)
        {
            if (!_isInitialized)
            {
                Debug.LogWarning("IAPService is not initialized, cannot purchase " + productId);
                PurchaseCompletedSignal.Dispatch(false, productId);
                return;
            }

            Store.Purchase(productId, paid =>
            {
                Debug.Log("Purchase " + productId + (paid ? " completed" : " failed"));
                PurchaseCompletedSignal.Dispatch(paid, productId);
            });
        }

        /// <summary>
        /// Shows the wait dialog, which listens for RestoreCompletedSignal; without a store it shows
        /// the error screen instead. A restored infinity_cubes grants unlimited lives again; the
        /// result is Success only when something was restored.
        /// </summary>
        public void Restore()
        {
            if (!_isInitialized)
            {
                Debug.LogWarning("IAPService is not initialized, cannot restore");
                PSManager.I.ShowScreen(PSScreenType.ErrorScreen);
                return;
            }

            PSManager.I.ShowScreen(PSScreenType.WaitDialogScreen);

            Store.RestoreTransactions((success, productIds) =>
            {
                foreach (var productId in productIds)
                {
                    if (productId == INFINITY_CUBES)
                    {
                        BuyPowerUpsSignal.Dispatch(PowerUpsType.InfinityCubes);
                    }
                }

                var result = success && productIds.Count > 0 ? ProcessResult.Success : ProcessResult.Fail;
                Debug.Log("Restore purchases: " + result);
                RestoreCompletedSignal.Dispatch(result);
            });
        }
    }
}
