// Stand-in for the Soomla store library's ways to buy: a market purchase is always cancelled (the
// billing service answers unpaid); a purchase with a virtual item pays with the local balance.
namespace Soomla.Store
{
    public abstract class PurchaseType
    {
        public PurchasableVirtualItem AssociatedItem;

        public abstract void Buy(string payload);
    }

    public class PurchaseWithVirtualItem : PurchaseType
    {
        public string TargetItemId;
        public int Amount;

        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            TargetItemId = targetItemId;
            Amount = amount;
        }

        public override void Buy(string payload)
        {
            VirtualItem price = StoreInfo.GetItemByItemId(TargetItemId);
            if (price == null || price.GetBalance() < Amount)
            {
                StoreEvents.UnexpectedStoreError(0);
                return;
            }

            price.Take(Amount);
            AssociatedItem.Give(1);
            StoreEvents.ItemPurchased(AssociatedItem, payload);
        }
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(price);
        }

        public override void Buy(string payload)
        {
            StoreEvents.MarketPurchaseCancelled(AssociatedItem);
        }
    }

    /// <summary>
    /// No market answers, so there is no localized price.
    /// </summary>
    public class MarketItem
    {
        public double Price;
        public string MarketPriceAndCurrency = string.Empty;

        public MarketItem(double price)
        {
            Price = price;
        }
    }
}
