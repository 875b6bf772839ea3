using System.Globalization;

namespace PvPayback.Shared;

/// <summary>Display texts in the current culture; a missing value shows as "–".</summary>
public static class Format
{
    private const string Missing = "–";

    public static string Kwh(decimal? value, int decimals) => value is { } v ? Number(v, decimals) + " kWh" : Missing;

    public static string Euro(decimal? value) => value is { } v ? Number(v, 2) + " €" : Missing;

    /// <summary>Formats a fraction (0.42) as a percentage ("42,0 %").</summary>
    public static string Percent(decimal? value, int decimals) => value is { } v ? Number(v * 100, decimals) + " %" : Missing;

    public static string Number(decimal value, int decimals) => value.ToString("N" + decimals, CultureInfo.CurrentCulture);
}
