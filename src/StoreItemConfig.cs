/*
 * Store item configuration that prefers live store data from a GoogleSkuInfo when one is assigned
 * and falls back to serialized values otherwise. Price, currency, title and formatted price each
 * switch on whether SkuInfo is set. Formatted store prices have their currency code replaced with
 * a symbol from a lazily built static table.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreItemConfig : ItemConfig {
  [SerializeField]
  private string price;
  [SerializeField]
  private string priceCurrencyCode;
  [SerializeField]
  private string priceCurrencySymbol;
  [SerializeField]
  private string formattedPrice;
  
  private static Dictionary<string, string> currencySymbols;

  [SerializeField]
  private bool consumable;
  [SerializeField]
  private List<string> unlockedCollectionItemIdentifiers;
  [SerializeField]
  private string backgroundIconName;

  public GoogleSkuInfo SkuInfo { get; set; }

  public bool ProductExists {
    get { return SkuInfo != null; }
  }

  // Price and currency code are not localized but could be
  // if we ever use them in user-facing UI.
  public string Price {
    get { return SkuInfo == null ? price : SkuInfo.price; }
  }

  public string PriceCurrencyCode {
    get { return SkuInfo == null ? priceCurrencyCode : SkuInfo.priceCurrencyCode; }
  }

  public string PriceCurrencySymbol {
    get {
      // Without a SKU, the stored symbol field itself is the lookup key; a key not in the table is
      // returned unchanged, so a stored "$" passes straight through.
      string currencyCode = SkuInfo == null ? priceCurrencySymbol : SkuInfo.priceCurrencyCode;
      string symbol;
      if (CurrencySymbols.TryGetValue(currencyCode, out symbol)) {
        return symbol;
      }
      return currencyCode;
    }
  }

  // FormattedPrice is intended to be used in user-facing UI.
  public string FormattedPrice {
    get {
      return SkuInfo == null ? formattedPrice : ReplaceCurrencyCode(SkuInfo.price);
    }
  }
  
  // Defined currency codes here https://developers.google.com/analytics/devguides/collection/ios/v3/currencies
  private static Dictionary<string, string> CurrencySymbols {
    get {
      // Built once on first use and shared by all instances; several symbols carry a trailing
      // space.
      if (currencySymbols == null) {
        currencySymbols = new Dictionary<string, string>();
        currencySymbols["USD"] = "$";
        currencySymbols["MXN"] = "$";
        currencySymbols["CAD"] = "$";
        currencySymbols["GBP"] = "£";
        currencySymbols["EUR"] = "€ ";
        currencySymbols["SEK"] = "kr ";
        currencySymbols["DKK"] = "kr ";
        currencySymbols["NOK"] = "kr ";
        currencySymbols["CHF"] = "CHF ";
        currencySymbols["AUD"] = "$";
        currencySymbols["NZD"] = "$";
        currencySymbols["JPY"] = "¥";
        currencySymbols["CNY"] = "¥";
        currencySymbols["HKD"] = "HK$ ";
        currencySymbols["SGD"] = "S$ ";
        currencySymbols["TWD"] = "$";
        currencySymbols["INR"] = "Rs.";
        currencySymbols["IDR"] = "Rp ";
        currencySymbols["ILS"] = "₪ ";
        currencySymbols["RUB"] = "руб ";
        currencySymbols["SAR"] = "SAR ";
        currencySymbols["ZAR"] = "R";
        currencySymbols["TRY"] = "TL ";
        currencySymbols["AED"] = "AED ";
      }
      return currencySymbols;
    }
  }

  private string ReplaceCurrencyCode(string formattedPrice) {
    string currencyCode = PriceCurrencyCode;
    string symbol;
    // Leaves the text unchanged when the code is empty, has no known symbol, or does not appear in
    // the text.
    if (string.IsNullOrEmpty(currencyCode)
        || !CurrencySymbols.TryGetValue(currencyCode, out symbol)
        || !formattedPrice.Contains(currencyCode)) {
      return formattedPrice;
    }
    // Example: code "USD" and text "USD 0.99" give "$ 0.99".
    return formattedPrice.Replace(currencyCode, symbol);
  }

  public float PriceValue {
    get {
      // Returns zero when no SKU is assigned or its price text is empty, even if the serialized
      // price fields are set; otherwise 990000 micros gives 0.99.
      if (!ProductExists || string.IsNullOrEmpty(Price)) {
        return 0;
      }
      // google price is in micros, 1000000 = $1
      return SkuInfo.priceAmountMicros / 1000000f;
    }
  }

  public bool Consumable {
    get { return consumable; }
  }

  public List<string> UnlockedCollectionItemIdentifiers {
    get { return unlockedCollectionItemIdentifiers; }
  }

  public string BackgroundIconName {
    get { return backgroundIconName; }
  }

  public override string Title {
    // Uses the store's title when a SKU is assigned, otherwise the inherited ItemConfig title.
    get { return SkuInfo == null ? base.Title : SkuInfo.title; }
  }
}
