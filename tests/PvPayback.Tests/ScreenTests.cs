using Microsoft.Extensions.DependencyInjection;
using PvPayback.Core;
using PvPayback.Core.Versioning;
using PvPayback.Shared;
using PvPayback.Shared.Services;

namespace PvPayback.Tests;

/// <summary>The whole screen through Routes, on the real store in a temporary file.</summary>
public class ScreenTests : BunitContext
{
    /// <summary>
    /// Collects every file that FileSaver receives, for the export test.
    /// </summary>
    private readonly List<(string Name, byte[] Content)> _saved = [];
    private readonly UpdateServiceTests.Launcher _launcher = new();
    private readonly Uri _server = UpdateServiceTests.Serve(UpdateServiceTests.NewerRelease);

    public ScreenTests()
    {
        var environment = new AppEnvironment(new AppVersionInfo(new Version(1, 0, 0, 0), 0), AppPlatform.Android);
        Services.AddPvPaybackCore(TestSetup.TempPath("pvpayback.db")).AddPvPaybackUi()
            .AddSingleton<IFileSaveService>(new FileSaver(_saved)).AddSingleton(environment)
            .AddSingleton(new UpdateService(environment, _server, _launcher));
        // The table must exist before Routes renders and reads the store.
        Services.InitializePvPaybackDatabase();
    }

    private IRenderedComponent<Routes> Screen() => Render<Routes>();

    private static void SaveYear(IRenderedComponent<Routes> cut, params string[] values)
    {
        for (var i = 0; i < values.Length; i++)
        {
            // Values go to the form's inputs by position, so their order must follow the form's
            // field order.
            cut.FindAll(".year-form input")[i].Change(values[i]);
        }
        cut.Find(".year-form").Submit();
    }

    private IReadOnlyList<int> StoredYears() =>
        Services.GetRequiredService<YearStore>().ListAsync().Result.Select(year => year.Year).ToList();

    [Fact]
    public void SavingTwoYears_ListsBothAndComparesTheNewerWithTheOlder()
    {
        var cut = Screen();

        // Decimals are typed with a comma, as the current culture expects.
        SaveYear(cut, "2023", "4000", "2500", "2100", "0,32", "0,082");
        // With only one year stored, there is no earlier year to compare with.
        Assert.Contains("kein Vorjahreswert", cut.Find(".compare").TextContent);
        SaveYear(cut, "2024", "5000", "3000", "2000", "0,30", "0,08");

        Assert.Equal(["2024", "2023"], cut.FindAll(".list-title").Select(title => title.TextContent));
        Assert.Contains("2024 im Vergleich", cut.Markup);
        Assert.Contains("Vorjahr 4.000 kWh", cut.Find(".compare").TextContent);
    }

    [Fact]
    public void AnEmptyOrNegativeField_ShowsAMessageAndStoresNothing()
    {
        var cut = Screen();

        // An empty feed-in field, then a negative grid purchase. Neither attempt may store a year.
        SaveYear(cut, "2024", "5000", "", "2000", "0,30", "0,08");
        Assert.Contains("Bitte fülle „Einspeisung (kWh)“ aus.", cut.Find(".notice").TextContent);
        SaveYear(cut, "2024", "5000", "3000", "-1", "0,30", "0,08");
        Assert.Contains("„Netzbezug (kWh)“ muss eine Zahl ab 0 sein.", cut.Find(".notice").TextContent);

        Assert.Empty(StoredYears());
        Assert.Empty(cut.FindAll(".compare"));
    }

    [Fact]
    public void Delete_RemovesTheYearOnlyAfterYes()
    {
        var cut = Screen();
        SaveYear(cut, "2024", "5000", "3000", "2000", "0,30", "0,08");

        cut.Find(".list-item button").Click();
        // The second footer button declines, so the year stays stored.
        cut.FindAll(".e-footer-content button")[1].Click();
        Assert.Equal([2024], StoredYears());

        cut.Find(".list-item button").Click();
        cut.Find(".e-footer-content button.e-danger").Click();
        Assert.Empty(StoredYears());
        Assert.Empty(cut.FindAll(".list-item"));
    }

    [Fact]
    public void Export_HandsTheYearsAsCsvToTheFileSaveService()
    {
        var cut = Screen();
        SaveYear(cut, "2024", "5000", "3000", "2000", "0,30", "0,08");

        cut.FindAll("button").Single(button => button.TextContent == "Exportieren").Click();

        var (name, content) = Assert.Single(_saved);
        Assert.EndsWith(".csv", name);
        // G29 prints the stored 0,30 as 0,3. StreamReader detects the UTF-8 byte order mark and
        // skips it, so the compared text starts with the header.
        Assert.Equal(
            "Jahr;Produktion (kWh);Einspeisung (kWh);Netzbezug (kWh);Strompreis (EUR/kWh);Einspeisevergütung (EUR/kWh)\r\n2024;5000;3000;2000;0,3;0,08\r\n",
            new StreamReader(new MemoryStream(content)).ReadToEnd());
    }

    [Fact]
    public void AFoundUpdate_HidesAboutAndIsDownloadedOnlyAfterYes()
    {
        var cut = Screen();
        void CheckForUpdates()
        {
            // Opens the header's dialog, then starts the update check from it.
            cut.Find(".app-header button").Click();
            cut.FindAll("button").Single(button => button.TextContent.Contains("Nach Updates suchen")).Click();
            // The check goes over HTTP, so the test waits until the confirm dialog appears.
            cut.WaitForElement(".confirm-dialog");
            // Only the update question is open, so the about dialog has been hidden.
            Assert.Single(cut.FindAll(".e-dialog"));
        }

        CheckForUpdates();
        Assert.Contains("Version 1.1.0", cut.Find(".confirm-dialog").TextContent);
        // Declining the update opens nothing.
        cut.FindAll(".e-footer-content button")[1].Click();
        Assert.Empty(_launcher.Opened);

        CheckForUpdates();
        cut.Find(".e-footer-content button.e-primary").Click();
        // Accepting opens downloads/android, because the environment's platform is Android.
        Assert.Equal([new Uri(_server, "downloads/android")], _launcher.Opened);
    }

    /// <summary>
    /// Records each saved file in the shared list instead of writing it anywhere.
    /// </summary>
    private sealed class FileSaver(List<(string, byte[])> saved) : IFileSaveService
    {
        public Task SaveAsync(string fileName, byte[] content)
        {
            saved.Add((fileName, content));
            return Task.CompletedTask;
        }
    }
}
