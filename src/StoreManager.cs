/*
 * Wraps the store library. Start initializes it with SoomlaAssets, hooks its events and sets the
 * ad-free flag from the no-ads balance. Purchases go through only after the library reports
 * billing support; otherwise a localized message is shown. Library callbacks are re-raised as this
 * class's own events, and price labels come from market data with a fallback text.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Soomla.Store;


public class StoreManager : MonoBehaviour
{
	public delegate void PurchaseDelegate(PurchasableVirtualItem good);
	public event PurchaseDelegate onGoodPurchased;
	public event PurchaseDelegate onGoodPurchaseError;

	public delegate void RestorePurchaseDelegate(bool success);
	public event RestorePurchaseDelegate onRestorePurchaseComplete;

	/// <summary>
	/// Starts false and changes only in the billing-support callbacks, so Purchase shows the
	/// unsupported message until OnBillingSupported fires.
	/// </summary>
	bool allowPurchases = false;

	public bool isAvailable
	{
		get { return allowPurchases; }
	}

	void Start()
	{
		SoomlaStore.Initialize(new SoomlaAssets());
		StoreEvents.OnBillingSupported += OnBillingSupported;
		StoreEvents.OnBillingNotSupported += OnBillingNotSupported;
		StoreEvents.OnItemPurchased += HandleItemPurchased;
		StoreEvents.OnUnexpectedStoreError += HandleUnexpectedStoreError;
		StoreEvents.OnMarketPurchaseCancelled += HandleMarketPurchaseCancelled;
		StoreEvents.OnRestoreTransactionsFinished += HandleRestorePurchaseFinished;

		allowPurchases = false;

		if (SoomlaAssets.NO_ADS.GetBalance() > 0)
		{
			GameRoot.Ads.disableAds = true;
		}
	}

	void OnBillingNotSupported()
	{
		allowPurchases = false;
	}

	void OnBillingSupported()
	{
		allowPurchases = true;
	}

	public void Purchase(PurchasableVirtualItem good)
	{
		if (allowPurchases)
			good.Buy("StoreManager");
		else
			GameRoot.UI.ShowMessage(GameRoot.Local.GetText("Menu.BillingNotSupported"));
	}

	public void RestorePurchase()
	{
		// In the editor a coroutine stands in for the restore: after 2 seconds it reports success
		// with probability about 0.7 (Random.value > 0.3).
		if (Application.isEditor)
		{
			StartCoroutine(FakeRestoreTransactions());
		}
		else
			SoomlaStore.RestoreTransactions();
	}

	IEnumerator FakeRestoreTransactions()
	{
	 	yield return new WaitForSeconds(2f);
	 	HandleRestorePurchaseFinished(UnityEngine.Random.value > 0.3f);
	}

	void HandleItemPurchased(PurchasableVirtualItem item, string payload)
	{
		if (item == SoomlaAssets.NO_ADS)
			GameRoot.Ads.disableAds = true;

		// Any purchase made while the no-ads balance is zero grants one no-ads unit and disables
		// ads, so buying a car also removes ads.
		if (SoomlaAssets.NO_ADS.GetBalance() == 0)
		{
			SoomlaAssets.NO_ADS.Give(1);
			GameRoot.Ads.disableAds = true;
		}

		if (onGoodPurchased != null)
			onGoodPurchased(item);
	}

	void HandleMarketPurchaseCancelled(PurchasableVirtualItem item)
	{
		if (onGoodPurchaseError != null)
			onGoodPurchaseError(item);
	}

	void HandleUnexpectedStoreError(int errorCode)
	{
		// Store errors carry no item, so subscribers receive null.
		if (onGoodPurchaseError != null)
			onGoodPurchaseError(null);
	}

	void HandleRestorePurchaseFinished(bool success)
	{
		if (onRestorePurchaseComplete != null)
			onRestorePurchaseComplete(success);
	}

	public PurchasableVirtualItem GetPurchasableItemForId(string itemId)
	{
		VirtualItem item = StoreInfo.GetItemByItemId(itemId);

		if (item != null && item is PurchasableVirtualItem)
			return (PurchasableVirtualItem)item;

		return null;
	}

	public string GetItemPriceLabel(string itemId)
	{
		PurchasableVirtualItem purchasableItem = GetPurchasableItemForId(itemId);

		PurchaseWithMarket purchaseWithMarket = null;

		if (purchasableItem != null && purchasableItem.PurchaseType is PurchaseWithMarket)
			purchaseWithMarket = (PurchaseWithMarket)purchasableItem.PurchaseType;

		if (purchasableItem != null && purchaseWithMarket != null)
		{
			// Uses the market's price string when it is not empty, otherwise the configured price,
			// e.g. 0.99 gives "$0.99"; non-market items and unknown ids get the localized Buy
			// text.
			if (purchaseWithMarket.MarketItem.MarketPriceAndCurrency != string.Empty)
				return purchaseWithMarket.MarketItem.MarketPriceAndCurrency;
			else
				return "$" + purchaseWithMarket.MarketItem.Price.ToString("F2");
		}

		return GameRoot.Local.GetText("Menu.Buy");
	}
}
