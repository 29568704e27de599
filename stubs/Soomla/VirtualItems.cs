// Stand-in for the Soomla store library's virtual items: balances are kept in PlayerPrefs, so
// coins and goods survive a restart. Constructors leave PlayerPrefs alone.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public abstract class VirtualItem
    {
        public string ID;

        protected VirtualItem(string name, string description, string itemId)
        {
            ID = itemId;
        }

        private string BalanceKey
        {
            get { return "soomla.balance." + ID; }
        }

        public int GetBalance()
        {
            return PlayerPrefs.GetInt(BalanceKey, 0);
        }

        public void Give(int amount)
        {
            ResetBalance(GetBalance() + amount);
        }

        /// <summary>
        /// The balance does not go below 0.
        /// </summary>
        public void Take(int amount)
        {
            ResetBalance(Mathf.Max(0, GetBalance() - amount));
        }

        public void ResetBalance(int balance)
        {
            PlayerPrefs.SetInt(BalanceKey, balance);
            PlayerPrefs.Save();
        }

        public void Save(bool saveToDB)
        {
            PlayerPrefs.Save();
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
            PurchaseType.AssociatedItem = this;
        }

        public void Buy(string payload)
        {
            PurchaseType.Buy(payload);
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    /// <summary>
    /// Only the category model is used: one equipped good per category (see StoreInventory).
    /// </summary>
    public class EquippableVG : LifetimeVG
    {
        public enum EquippingModel
        {
            CATEGORY
        }

        public EquippableVG(EquippingModel equippingModel, string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    /// <summary>
    /// Only named by the store assets: the game sells no currency packs.
    /// </summary>
    public class VirtualCurrencyPack
    {
    }

    public class VirtualCategory
    {
        public string Name;
        public List<string> GoodItemIds;

        public VirtualCategory(string name, List<string> goodItemIds)
        {
            Name = name;
            GoodItemIds = goodItemIds;
        }
    }
}
