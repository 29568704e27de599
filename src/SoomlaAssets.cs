using Soomla.Store;
using System.Collections.Generic;

/// <summary>
/// A class holds all information about the user's stuff such as
/// currencies, virtual goods, virtual categories, etc.
/// 
/// Initial values in this class are for initial app run only.
/// After the first run all data is persisted in local storage.
/// 
/// !!NOTICE!!
/// All type of changes in economy must be reflected in this class
/// otherwise your data will not be consistent.
/// </summary>
public class SoomlaAssets : IStoreAssets
{
	/** Static Final Members **/

	/** Virtual Currencies **/
	private const string COINS_ID = "coins";

	public static VirtualCurrency COINS = new VirtualCurrency(
		"Coin", 											// name
		"Coin currency", 									// description
		COINS_ID											// item id
		);


	/** Virtual Goods **/

	public static VirtualGood NO_ADS = new LifetimeVG(
		"No Ads", 											//name
		"No More Ads!", 									// description
		"no_ads_ID",										// item id
		
		new PurchaseWithVirtualItem(COINS_ID, 10000000)); 	// the way this virtual good is purchased

	public static VirtualCategory CARS_CATEGORY = new VirtualCategory(
		 "cars", new List<string> 
			( 
		  		new[] {
				"raceytrack.cars.car101", "raceytrack.cars.car102", "raceytrack.cars.car103", "raceytrack.cars.car104",
				"raceytrack.cars.car201", "raceytrack.cars.car202", "raceytrack.cars.car203", "raceytrack.cars.car204", "raceytrack.cars.car205", "raceytrack.cars.car206",
				"raceytrack.cars.car301", "raceytrack.cars.car302", "raceytrack.cars.car303", "raceytrack.cars.car304", "raceytrack.cars.car305", "raceytrack.cars.car306",
				"raceytrack.cars.car401", "raceytrack.cars.car402", "raceytrack.cars.car403", "raceytrack.cars.car404",
				"raceytrack.cars.car501", "raceytrack.cars.car502", "raceytrack.cars.car503", "raceytrack.cars.car504", "raceytrack.cars.car505"
			})
		);

	public const string DEFAULT_CAR = "raceytrack.cars.car101";

	public const string CAR_101_ID = "raceytrack.cars.car101";
	public const string CAR_102_ID = "raceytrack.cars.car102";
	public const string CAR_103_ID = "raceytrack.cars.car103";
	public const string CAR_104_ID = "raceytrack.cars.car104";
	public const string CAR_201_ID = "raceytrack.cars.car201";
	public const string CAR_202_ID = "raceytrack.cars.car202";
	public const string CAR_203_ID = "raceytrack.cars.car203";
	public const string CAR_204_ID = "raceytrack.cars.car204";
	public const string CAR_205_ID = "raceytrack.cars.car205";
	public const string CAR_206_ID = "raceytrack.cars.car206";
	public const string CAR_301_ID = "raceytrack.cars.car301";
	public const string CAR_302_ID = "raceytrack.cars.car302";
	public const string CAR_303_ID = "raceytrack.cars.car303";
	public const string CAR_304_ID = "raceytrack.cars.car304";
	public const string CAR_305_ID = "raceytrack.cars.car305";
	public const string CAR_306_ID = "raceytrack.cars.car306";
	public const string CAR_401_ID = "raceytrack.cars.car401";
	public const string CAR_402_ID = "raceytrack.cars.car402";
	public const string CAR_403_ID = "raceytrack.cars.car403";
	public const string CAR_404_ID = "raceytrack.cars.car404";
	public const string CAR_501_ID = "raceytrack.cars.car501";
	public const string CAR_502_ID = "raceytrack.cars.car502";
	public const string CAR_503_ID = "raceytrack.cars.car503";
	public const string CAR_504_ID = "raceytrack.cars.car504";
	public const string CAR_505_ID = "raceytrack.cars.car505";

	public static EquippableVG CAR_101 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 					// equipping model
		CAR_101_ID,												// name
		string.Empty, 													// description
		CAR_101_ID, 													// item id
		new PurchaseWithVirtualItem(COINS_ID, 0));							// purchase method

	public static EquippableVG CAR_102 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 					// equipping model
		CAR_102_ID,												// name
		string.Empty, 													// description
		CAR_102_ID, 														// item id
		new PurchaseWithMarket(CAR_102_ID , 0.99));	// purchase method
	
	public static EquippableVG CAR_103 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,					// equipping model
		CAR_103_ID,												// name
		string.Empty, 													// description
		CAR_103_ID, 													// item id
		new PurchaseWithMarket(CAR_103_ID , 0.99));				// purchase method
	
	public static EquippableVG CAR_104 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 					// equipping model
		CAR_104_ID,												// name
		string.Empty, 													// description
		CAR_104_ID, 													// item id	
		new PurchaseWithMarket(CAR_104_ID , 0.99));				// purchase method

	public static EquippableVG CAR_201 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 					// equipping model
		CAR_201_ID,												// name
		string.Empty, 													// description
		CAR_201_ID, 													// item id
		new PurchaseWithMarket(CAR_201_ID , 0.99));				// purchase method
	
	public static EquippableVG CAR_202 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 					// equipping model
		CAR_202_ID,												// name
		string.Empty, 													// description
		CAR_202_ID, 													// item id
		new PurchaseWithMarket(CAR_202_ID , 0.99));				// purchase method

	public static EquippableVG CAR_203 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 					// equipping model
		CAR_203_ID,												// name
		string.Empty, 													// description
		CAR_203_ID, 													// item id
		new PurchaseWithMarket(CAR_203_ID , 0.99));				// purchase method
	
	public static EquippableVG CAR_204 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 					// equipping model
		CAR_204_ID,												// name
		string.Empty, 													// description
		CAR_204_ID, 													// item id
		new PurchaseWithMarket(CAR_204_ID , 0.99));				// purchase method

	public static EquippableVG CAR_205 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 					// equipping model
		CAR_205_ID,												// name
		string.Empty, 													// description
		CAR_205_ID, 													// item id
		new PurchaseWithMarket(CAR_205_ID , 0.99));				// purchase method
	
	public static EquippableVG CAR_206 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 					// equipping model
		CAR_206_ID,												// name
		string.Empty, 													// description    
		CAR_206_ID, 													// item id
		new PurchaseWithMarket(CAR_206_ID , 0.99));				// purchase method

	public static EquippableVG CAR_301 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_301_ID,										// name
		string.Empty, 										// description
		CAR_301_ID, 										// item id
		new PurchaseWithMarket(CAR_301_ID , 0.99));		// purchase method
	
	public static EquippableVG CAR_302 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_302_ID,										// name
		string.Empty, 										// description
		CAR_302_ID, 										// item id
		new PurchaseWithMarket(CAR_302_ID , 0.99));		// purchase method
	
	public static EquippableVG CAR_303 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY,			// equipping model
		CAR_303_ID,										// name
		string.Empty, 										// description
		CAR_303_ID, 										// item id
		new PurchaseWithMarket(CAR_303_ID , 0.99));		// purchase method
	
	public static EquippableVG CAR_304 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_304_ID,										// name
		string.Empty, 										// description
		CAR_304_ID, 										// item id	
		new PurchaseWithMarket(CAR_304_ID , 0.99));		// purchase method

	public static EquippableVG CAR_305 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_305_ID,										// name
		string.Empty, 										// description
		CAR_305_ID, 										// item id
		new PurchaseWithMarket(CAR_305_ID , 0.99));		// purchase method
	
	public static EquippableVG CAR_306 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_306_ID,										// name
		string.Empty, 										// description
		CAR_306_ID, 										// item id
		new PurchaseWithMarket(CAR_306_ID , 0.99));		// purchase method

	public static EquippableVG CAR_401 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_401_ID,										// name
		string.Empty, 										// description
		CAR_401_ID, 										// item id
		new PurchaseWithMarket(CAR_401_ID , 0.99));		// purchase method
	
	public static EquippableVG CAR_402 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_402_ID,										// name
		string.Empty, 										// description
		CAR_402_ID, 										// item id
		new PurchaseWithMarket(CAR_402_ID , 0.99));		// purchase method

	public static EquippableVG CAR_403 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_403_ID,										// name
		string.Empty, 										// description
		CAR_403_ID, 										// item id
		new PurchaseWithMarket(CAR_403_ID , 0.99));		// purchase method
	
	public static EquippableVG CAR_404 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_404_ID,										// name
		string.Empty, 										// description
		CAR_404_ID, 										// item id
		new PurchaseWithMarket(CAR_404_ID , 0.99));		// purchase method	

	public static EquippableVG CAR_501 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_501_ID,						// name
		string.Empty, 						// description
		CAR_501_ID, 						// item id
		new PurchaseWithMarket(CAR_501_ID , 1.99));		// purchase method
	
	public static EquippableVG CAR_502 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_502_ID,						// name
		string.Empty, 						// description
		CAR_502_ID, 						// item id
		new PurchaseWithMarket(CAR_502_ID , 1.99));		// purchase method

	public static EquippableVG CAR_503 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_503_ID,						// name
		string.Empty, 						// description
		CAR_503_ID, 						// item id
		new PurchaseWithMarket(CAR_503_ID , 1.99));		// purchase method
	
	public static EquippableVG CAR_504 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_504_ID,						// name
		string.Empty, 						// description
		CAR_504_ID, 						// item id
		new PurchaseWithMarket(CAR_504_ID , 1.99));		// purchase method
	
	public static EquippableVG CAR_505 = new EquippableVG(
		EquippableVG.EquippingModel.CATEGORY, 			// equipping model
		CAR_505_ID,						// name
		string.Empty, 						// description
		CAR_505_ID, 						// item id
		new PurchaseWithMarket(CAR_505_ID , 1.99));		// purchase method


	/** IStoreAssets implementation **/

	public int GetVersion() {
		return 1;
	}
	
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{COINS};
	}
	
	public VirtualGood[] GetGoods() {
		return new VirtualGood[]{NO_ADS, 
			CAR_101, CAR_102, CAR_103, CAR_104, 
			CAR_201, CAR_202, CAR_203, CAR_204, CAR_205, CAR_206, 
			CAR_301, CAR_302, CAR_303, CAR_304, CAR_305, CAR_306, 
			CAR_401, CAR_402, CAR_403, CAR_404, 
			CAR_501, CAR_502, CAR_503, CAR_504, CAR_505};
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[0];
	}
	
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{CARS_CATEGORY};
	}
}
