namespace PvPayback.Core;

/// <summary>
/// One year of a PV system: production, feed-in and grid purchase in kWh, the purchase price and
/// the feed-in tariff in EUR/kWh.
/// </summary>
public sealed record YearRecord(
    int Year, decimal Production, decimal FeedIn, decimal GridPurchase, decimal PurchasePrice, decimal FeedInTariff);
