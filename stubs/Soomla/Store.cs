// Stand-in for the Soomla store library's store: it registers the game's assets and keeps the
// equipped good of each category in PlayerPrefs. Billing is not supported and restoring fails.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualCurrency[] GetCurrencies();

        VirtualGood[] GetGoods();

        VirtualCategory[] GetCategories();
    }

    public static class SoomlaStore
    {
        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.SetStoreAssets(storeAssets);
            // Billing is always reported as unsupported here; the real SoomlaStore sets up the
            // market's billing service instead.
            StoreEvents.BillingNotSupported();
        }

        public static void RestoreTransactions()
        {
            // Restoring always reports failure without asking a market, unlike the real store,
            // which restores past purchases.
            StoreEvents.RestoreTransactionsFinished(false);
        }
    }

    public static class StoreEvents
    {
        public static event Action OnBillingSupported;
        public static event Action OnBillingNotSupported;
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static event Action<int> OnUnexpectedStoreError;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action<bool> OnRestoreTransactionsFinished;

        internal static void BillingNotSupported()
        {
            if (OnBillingNotSupported != null)
            {
                OnBillingNotSupported();
            }
        }

        internal static void ItemPurchased(PurchasableVirtualItem item, string payload)
        {
            if (OnItemPurchased != null)
            {
                OnItemPurchased(item, payload);
            }
        }

        internal static void UnexpectedStoreError(int errorCode)
        {
            if (OnUnexpectedStoreError != null)
            {
                OnUnexpectedStoreError(errorCode);
            }
        }

        internal static void MarketPurchaseCancelled(PurchasableVirtualItem item)
        {
            if (OnMarketPurchaseCancelled != null)
            {
                OnMarketPurchaseCancelled(item);
            }
        }

        internal static void RestoreTransactionsFinished(bool success)
        {
            if (OnRestoreTransactionsFinished != null)
            {
                OnRestoreTransactionsFinished(success);
            }
        }
    }

    public static class StoreInfo
    {
        private static Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();
        private static List<VirtualCategory> categories = new List<VirtualCategory>();

        internal static void SetStoreAssets(IStoreAssets storeAssets)
        {
            items.Clear();
            foreach (VirtualCurrency currency in storeAssets.GetCurrencies())
            {
                items[currency.ID] = currency;
            }
            foreach (VirtualGood good in storeAssets.GetGoods())
            {
                items[good.ID] = good;
            }
            categories = new List<VirtualCategory>(storeAssets.GetCategories());
        }

        public static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item;
            return items.TryGetValue(itemId, out item) ? item : null;
        }

        internal static VirtualCategory GetCategoryForVirtualGood(string goodItemId)
        {
            return categories.Find(category => category.GoodItemIds.Contains(goodItemId));
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }

    public static class StoreInventory
    {
        private static string EquippedKey(string categoryName)
        {
            return "soomla.equipped." + categoryName;
        }

        public static void GiveItem(string itemId, int amount)
        {
            StoreInfo.GetItemByItemId(itemId).Give(amount);
        }

        public static int GetItemBalance(string itemId)
        {
            return StoreInfo.GetItemByItemId(itemId).GetBalance();
        }

        /// <summary>
        /// Only an owned good is equipped. It replaces the equipped good of its category.
        /// </summary>
        public static void EquipVirtualGood(string goodItemId)
        {
            VirtualCategory category = StoreInfo.GetCategoryForVirtualGood(goodItemId);
            // An unowned good is silently ignored in this stub, where Soomla throws
            // NotEnoughGoodsException.
            if (category == null || GetItemBalance(goodItemId) <= 0)
            {
                return;
            }

            PlayerPrefs.SetString(EquippedKey(category.Name), goodItemId);
            PlayerPrefs.Save();
        }

        public static EquippableVG GetEquippedVirtualGood(string categoryName)
        {
            string itemId = PlayerPrefs.GetString(EquippedKey(categoryName), string.Empty);
            return StoreInfo.GetItemByItemId(itemId) as EquippableVG;
        }
    }
}
