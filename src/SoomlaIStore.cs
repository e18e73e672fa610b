using UnityEngine;
using Soomla.Store;

/// <summary>
/// Store catalogue: two currencies, each sold in three market packs; no goods or categories.
/// </summary>
public class SoomlaIStore : IStoreAssets {
    public const string BALL_CURRENCY_ID = "ball_currency_ID";
    /// <summary>
    /// Pack IDs double as the market product IDs, so they must match the store listing exactly.
    /// </summary>
    public const string BALL_PACK_1_ID = "pack_b1";                   //Product ID on store
    public const string BALL_PACK_2_ID = "pack_b2";                   //Product ID on store
    public const string BALL_PACK_3_ID = "pack_b3";                   //Product ID on store

    public const string STAR_CURRENCY_ID = "star_currency_ID";
    public const string STAR_PACK_1_ID = "pack_s1";                   //Product ID on store
    public const string STAR_PACK_2_ID = "pack_s2";                   //Product ID on store
    public const string STAR_PACK_3_ID = "pack_s3";                   //Product ID on store


    /// <summary>
    /// Packs reference this by BALL_CURRENCY_ID; renaming the ID breaks their link.
    /// </summary>
    public static VirtualCurrency BALL_CURRENCY = new VirtualCurrency(
        "Ball",						        // Name
        "Ball Currency",					// Description
        BALL_CURRENCY_ID					// Item ID
    );
    /// <summary>
    /// The price here is what the catalogue reports; the market listing sets the real charge.
    /// </summary>
    public static VirtualCurrencyPack BALL_PACK_1 = new VirtualCurrencyPack(
        "Starter Pack",						                        // Name
        "Pack of 50 Extra Balls",					                // Description
        BALL_PACK_1_ID,						                        // Item ID
        50,                                                         // Amount awarded
        BALL_CURRENCY_ID,					                        // Currency associated with
        new PurchaseWithMarket(BALL_PACK_1_ID, 0.99)
    );
    public static VirtualCurrencyPack BALL_PACK_2 = new VirtualCurrencyPack(
        "Advanced Pack",						                    // Name
        "Pack of 200 Extra Balls",					                // Description
        BALL_PACK_2_ID,						                        // Item ID
        200,                                                        // Amount awarded
        BALL_CURRENCY_ID,					                        // Currency associated with
        new PurchaseWithMarket(BALL_PACK_2_ID, 2.99)
    );
    /// <summary>
    /// Per dollar this gives about 200 balls, against 50 and 67 for the smaller packs.
    /// </summary>
    public static VirtualCurrencyPack BALL_PACK_3 = new VirtualCurrencyPack(
        "PRO Pack",						                                // Name
        "Pack of 1,000 Extra Balls",					                   // Description
        BALL_PACK_3_ID,						                            // Item ID
        1000,                                                           // Amount awarded
        BALL_CURRENCY_ID,					                            // Currency associated with
        new PurchaseWithMarket(BALL_PACK_3_ID, 4.99)
    );

    public static VirtualCurrency STAR_CURRENCY = new VirtualCurrency(
        "Star",						        // Name
        "Star currency",					// Description
        STAR_CURRENCY_ID					// Item ID
    );
    public static VirtualCurrencyPack STAR_PACK_1 = new VirtualCurrencyPack(
        "Starter Pack",						                        // Name
        "Pack of 2,000 Stars",					                    // Description
        STAR_PACK_1_ID,						                        // Item ID
        2000,                                                       // Amount awarded
        STAR_CURRENCY_ID,					                        // Currency associated with
        new PurchaseWithMarket(STAR_PACK_1_ID, 0.99)
    );
    public static VirtualCurrencyPack STAR_PACK_2 = new VirtualCurrencyPack(
        "Advanced Pack",						                    // Name
        "Pack of 15,000 Stars",					                    // Description
        STAR_PACK_2_ID,						                        // Item ID
        15000,                                                      // Amount awarded
        STAR_CURRENCY_ID,					                        // Currency associated with
        new PurchaseWithMarket(STAR_PACK_2_ID, 2.99)
    );
    /// <summary>
    /// Per dollar this gives about 10,000 stars, against 2,020 and 5,017 for the smaller packs.
    /// </summary>
    public static VirtualCurrencyPack STAR_PACK_3 = new VirtualCurrencyPack(
        "PRO Pack",						                            // Name
        "Pack of 50,000 Stars",					                    // Description
        STAR_PACK_3_ID,						                        // Item ID
        50000,                                                      // Amount awarded
        STAR_CURRENCY_ID,					                        // Currency associated with
        new PurchaseWithMarket(STAR_PACK_3_ID, 4.99)
    );

    /// <summary>
    /// Empty arrays rather than null, so the store sees no categories or goods.
    /// </summary>
    public VirtualCategory[] GetCategories() {
        return new VirtualCategory[]{};
    }

    public VirtualCurrency[] GetCurrencies() {
        return new VirtualCurrency[]{BALL_CURRENCY, STAR_CURRENCY};
    }

    public VirtualCurrencyPack[] GetCurrencyPacks() {
        // Every pack must be listed here to be purchasable; its currency must appear in
        // GetCurrencies.
        return new VirtualCurrencyPack[]{BALL_PACK_1, BALL_PACK_2, BALL_PACK_3, STAR_PACK_1, STAR_PACK_2, STAR_PACK_3};
    }

    public VirtualGood[] GetGoods() {
        return new VirtualGood[]{};
    }

    /// <summary>
    /// The store compares this version to decide whether to reload the catalogue; bump it when
    /// assets change.
    /// </summary>
    public int GetVersion() {
        return 0;
    }
}
