// Stand-in for the Soomla store (a billing service, not rebuilt): no payment can be taken here,
// so every purchase is started and then cancelled. Only a test's own call raises OnMarketPurchase.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    // The catalogue's names, prices and amounts are the market's business; here only the ids count.
    public class PurchaseWithMarket
    {
        public PurchaseWithMarket(string productId, double price) { }
    }

    public class PurchasableVirtualItem
    {
        public PurchasableVirtualItem(string itemId) { ItemId = itemId; }
        public string ItemId { get; private set; }
    }

    public class VirtualCurrency
    {
        public VirtualCurrency(string name, string description, string itemId) { }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseWithMarket purchaseType)
            : base(itemId) { }
    }

    public class VirtualGood : PurchasableVirtualItem
    {
        public VirtualGood(string itemId) : base(itemId) { }
    }

    public class VirtualCategory { }

    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized;
        public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static Action<int> OnUnexpectedStoreError;
    }

    public static class SoomlaStore
    {
        internal static Dictionary<string, PurchasableVirtualItem> m_catalogue = new Dictionary<string, PurchasableVirtualItem>();

        public static void Initialize(IStoreAssets assets)
        {
            m_catalogue.Clear();
            foreach (VirtualCurrencyPack pack in assets.GetCurrencyPacks()) m_catalogue[pack.ItemId] = pack;
            foreach (VirtualGood good in assets.GetGoods()) m_catalogue[good.ItemId] = good;
            if (StoreEvents.OnSoomlaStoreInitialized != null) StoreEvents.OnSoomlaStoreInitialized();
        }
    }

    public static class StoreInventory
    {
        public const int ERROR_UNKNOWN_ITEM = 1;

        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem item;
            // An unknown id is reported through OnUnexpectedStoreError with this stub's own code;
            // Soomla's BuyItem throws VirtualItemNotFoundException for it instead.
            if (!SoomlaStore.m_catalogue.TryGetValue(itemId, out item))
            {
                if (StoreEvents.OnUnexpectedStoreError != null) StoreEvents.OnUnexpectedStoreError(ERROR_UNKNOWN_ITEM);
                return;
            }
            if (StoreEvents.OnMarketPurchaseStarted != null) StoreEvents.OnMarketPurchaseStarted(item);
            if (StoreEvents.OnMarketPurchaseCancelled != null) StoreEvents.OnMarketPurchaseCancelled(item);
        }
    }
}
