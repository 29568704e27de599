/*
 * Targets the no-ads good before base activation, and also hides when ads are already disabled.
 */
using UnityEngine;
using Soomla.Store;

public class PurchaseNoAdsCommand : PurchaseGoodCommand
{
	public override void Activate ()
	{
		purchasableGood = SoomlaAssets.NO_ADS;

		base.Activate();

		if (GameRoot.Ads.disableAds)
			gameObject.SetActive(false);
	}
}
