namespace PvPayback.Core.Calculation;

/// <summary>
/// What one year yields. Rates are fractions (0.42 for 42 %) and null where their divisor is 0.
/// </summary>
public sealed record PeriodTotals(
    decimal Production, decimal Benefit, decimal SelfConsumption, decimal? SelfConsumptionRate, decimal? Autarky)
{
    public static PeriodTotals FromYear(YearRecord year)
    {
        var selfConsumption = year.Production - year.FeedIn;
        return new PeriodTotals(
            year.Production,
            selfConsumption * year.PurchasePrice + year.FeedIn * year.FeedInTariff,
            selfConsumption,
            Rate(selfConsumption, year.Production),
            Rate(selfConsumption, selfConsumption + year.GridPurchase));
    }

    private static decimal? Rate(decimal part, decimal whole) => whole == 0 ? null : part / whole;
}
