// Stands in for the app store's billing (Google Play / App Store in-app purchases). It lists the
// products it was given at a placeholder price and answers UNPAID: a purchase does not go through
// and a restore finds nothing. Only a test can make it answer paid, by setting AnswersPaid after
// Engine.Reset() (which clears it). Nothing is charged here; every request is written to the log.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace StandIn
{
    public static class Store
    {
        /// <summary>
        /// The price every listed product shows.
        /// </summary>
        public const string PRICE = "$0.01";

        /// <summary>
        /// Seconds the store takes to answer a restore.
        /// </summary>
        private const float RESTORE_TIME = 1f;

        // product id -> consumable
        private static readonly Dictionary<string, bool> _products = new Dictionary<string, bool>();

        // Non-consumables bought while AnswersPaid was set; the account keeps them across restarts.
        private static readonly HashSet<string> _owned = new HashSet<string>();

        static Store()
        {
            Engine.Resetting += () =>
            {
                AnswersPaid = false;
                _products.Clear();
            };
        }

        /// <summary>
        /// Test-only switch: while true, purchases go through (and restores return the
        /// non-consumables bought that way). False by default and after every Engine.Reset().
        /// </summary>
        public static bool AnswersPaid { get; set; }

        /// <summary>
        /// Lists the products (id -> consumable) and answers at once whether billing is ready.
        /// </summary>
        public static void Initialize(string appKey, IDictionary<string, bool> products, Action<bool> onInitialized)
        {
            Debug.Log("[Store] asked to initialize " + products.Count + " products (app key " + appKey + ")");
            _products.Clear();
            foreach (var product in products)
            {
                _products[product.Key] = product.Value;
            }
            onInitialized(true);
        }

        /// <summary>
        /// The product's price text, or null for a product that is not listed.
        /// </summary>
        public static string GetPrice(string productId)
        {
            return _products.ContainsKey(productId) ? PRICE : null;
        }

        /// <summary>
        /// Answers at once whether the product was paid for.
        /// </summary>
        public static void Purchase(string productId, Action<bool> onPurchased)
        {
            bool paid = AnswersPaid && _products.ContainsKey(productId);
            Debug.Log("[Store] asked to purchase " + productId + ": " + (paid ? "paid" : "not paid"));

            if (paid && !_products[productId])
            {
                _owned.Add(productId);
            }
            onPurchased(paid);
        }

        /// <summary>
        /// Answers after a moment in game time with the non-consumables the account owns.
        /// </summary>
        public static void RestoreTransactions(Action<bool, List<string>> onRestored)
        {
            Debug.Log("[Store] asked to restore purchases");
            DOTween.Sequence()
                .AppendInterval(RESTORE_TIME)
                .AppendCallback(() =>
                {
                    var restored = new List<string>();
                    foreach (var productId in _owned)
                    {
                        if (_products.ContainsKey(productId))
                        {
                            restored.Add(productId);
                        }
                    }
                    Debug.Log("[Store] restore found " + (restored.Count == 0 ? "nothing" : string.Join(", ", restored)));
                    onRestored(true, restored);
                });
        }
    }
}
