using System.Globalization;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using PvPayback.Core;

namespace PvPayback.Shared.Services;

/// <summary>Writes the stored years as a ';' separated CSV file and hands it to IFileSaveService.</summary>
public sealed class YearCsvExport(YearStore store, IFileSaveService files)
{
    public const string FileName = "pv-payback.csv";

    public async Task ExportAsync()
    {
        var csv = new StringBuilder("Jahr;Produktion (kWh);Einspeisung (kWh);Netzbezug (kWh);Strompreis (EUR/kWh);Einspeisevergütung (EUR/kWh)\r\n");
        foreach (var year in await store.ListAsync())
        {
            // G29 leaves out trailing zeros, which depend on how the value was stored.
            var values = new[] { year.Production, year.FeedIn, year.GridPurchase, year.PurchasePrice, year.FeedInTariff }
                .Select(value => value.ToString("G29", CultureInfo.CurrentCulture));
            csv.AppendJoin(';', values.Prepend(year.Year.ToString(CultureInfo.CurrentCulture))).Append("\r\n");
        }
        // The byte order mark lets spreadsheet programs read the umlauts as UTF-8.
        await files.SaveAsync(FileName, [.. Encoding.UTF8.Preamble, .. Encoding.UTF8.GetBytes(csv.ToString())]);
    }
}

public static class UiServiceExtensions
{
    /// <summary>Registers the library's own UI services; the host registers IFileSaveService.</summary>
    public static IServiceCollection AddPvPaybackUi(this IServiceCollection services) =>
        services.AddSingleton<YearCsvExport>();
}
