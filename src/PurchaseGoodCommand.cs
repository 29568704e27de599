/*
 * Button command that buys a good chosen by subclasses; a lifetime good hides its button once it
 * is already owned or is bought while the button is active.
 */
using UnityEngine;
using Soomla.Store;

public class PurchaseGoodCommand : ButtonCommand
{
	protected PurchasableVirtualItem purchasableGood;

	public override void Activate ()
	{	
		if (!GameRoot.isInitalized)
			return;

		base.Activate ();

		// Owned lifetime goods hide at once; otherwise the purchase event is watched until
		// Deactivate.
		if (purchasableGood.GetBalance() > 0 && purchasableGood is LifetimeVG)
			gameObject.SetActive(false);
		else
			GameRoot.Store.onGoodPurchased += GameRoot_Store_onGoodPurchased;
	}

	void GameRoot_Store_onGoodPurchased (PurchasableVirtualItem good)
	{
		if (good == purchasableGood && purchasableGood is LifetimeVG)
			gameObject.SetActive(false);
	}

	public override void Deactivate ()
	{
		if (!GameRoot.isInitalized)
			return;

		GameRoot.Store.onGoodPurchased -= GameRoot_Store_onGoodPurchased;
	}

	public override void Execute()
	{
		GameRoot.Store.Purchase(purchasableGood);
	}
}
