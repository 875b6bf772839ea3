/*
 * bUnit tests that render shared components and check their markup. They cover the format helpers,
 * the trend marker, the comparison rows, the confirm dialog's answers and the about dialog with
 * and without downloads. The expected texts use a dot for grouping and a comma for decimals. They
 * therefore hold only when the current culture formats numbers that way.
 */
using Microsoft.Extensions.DependencyInjection;
using PvPayback.Core.Calculation;
using PvPayback.Core.Versioning;
using PvPayback.Shared;
using PvPayback.Shared.Components;
using PvPayback.Shared.Services;

namespace PvPayback.Tests;

public class ComponentTests : BunitContext
{
    [Fact]
    public void Format_UsesGermanNumbersAndDashForMissing()
    {
        // 12345.4 with 0 decimals rounds to 12.345.
        Assert.Equal("12.345 kWh", Format.Kwh(12345.4m, 0));
        Assert.Equal("1.234,50 €", Format.Euro(1234.5m));
        // 0.425 is multiplied by 100 to give 42.5, shown with one decimal.
        Assert.Equal("42,5 %", Format.Percent(0.425m, 1));
        Assert.Equal("5,5", Format.Number(5.5m, 1));
        Assert.Equal("–", Format.Kwh(null, 0));
        Assert.Equal("–", Format.Euro(null));
        Assert.Equal("–", Format.Percent(null, 1));
    }

    [Fact]
    public void Trend_ShowsDirectionAndDifference()
    {
        // Renders a Trend with the given parameters and returns only its markup.
        string Render(decimal? current, decimal? previous, bool points = false) => Render<Trend>(p => p
            .Add(t => t.Current, current).Add(t => t.Previous, previous).Add(t => t.Points, points)).Markup;

        Assert.Contains("↑", Render(110m, 100m));
        Assert.Contains("+10,0 %", Render(110m, 100m));
        Assert.Contains("↓", Render(90m, 100m));
        Assert.Contains("-10,0 %", Render(90m, 100m));
        // With points, the difference 0.425 − 0.4 = 0.025 is shown as 2.5 percentage points, not
        // as the relative change of 6.25 %.
        Assert.Contains("+2,5 Pp.", Render(0.425m, 0.4m, points: true));
        // Without a previous value, the component renders nothing.
        Assert.Equal("", Render(110m, null).Trim());
    }

    [Fact]
    public void CompareRows_WithPrevious_ShowsPreviousValuesAndTrends()
    {
        // Every value in Current is above the one in Previous, so each trend that is shown points
        // up.
        var cut = Render<CompareRows>(p => p
            .Add(c => c.Current, new PeriodTotals(5000m, 840m, 2000m, 0.4m, 0.5m))
            .Add(c => c.Previous, new PeriodTotals(4000m, 700m, 1500m, 0.375m, 0.42m)));

        Assert.Contains("5.000 kWh", cut.Markup);
        Assert.Contains("Vorjahr 4.000 kWh", cut.Markup);
        Assert.Contains("Vorjahr 700,00 €", cut.Markup);
        Assert.Contains("Quote 40,0 %, Vorjahr 37,5 %", cut.Markup);
        Assert.Equal(4, cut.FindAll(".trend.up").Count);
    }

    [Fact]
    public void CompareRows_WithoutPrevious_SaysSoAndShowsNoTrend()
    {
        // Autarky is null here, and no Previous is given.
        var cut = Render<CompareRows>(p => p.Add(c => c.Current, new PeriodTotals(5000m, 840m, 2000m, 0.4m, null)));

        Assert.Equal(3, cut.FindAll(".compare-meta").Count(meta => meta.TextContent.Contains("kein Vorjahreswert")));
        Assert.Contains("Quote 40,0 %", cut.Markup);
        Assert.DoesNotContain("Vorjahr ", cut.Markup);
        Assert.Empty(cut.FindAll(".trend"));
    }

    [Fact]
    public async Task ConfirmDialog_AnswersTrueOnlyForTheConfirmButton()
    {
        var cut = Render<ConfirmDialog>();

        // The first answer is awaited only after the button click. Clicking the primary button
        // answers true and closes the dialog.
        var confirmed = await Ask(cut, "Jahr löschen");
        Assert.Contains("Wirklich?", cut.Markup);
        cut.Find("button.e-primary").Click();
        Assert.True(await confirmed);
        Assert.Empty(cut.FindAll(".e-dialog"));

        // Closing through the header icon answers false.
        var closed = await Ask(cut, "Jahr löschen");
        cut.Find(".e-dlg-closeicon-btn").Click();
        Assert.False(await closed);

        // Asking while a question is pending answers the pending one with false. The new question
        // stays open.
        var first = await Ask(cut, "Erste");
        var second = await Ask(cut, "Zweite");
        Assert.False(await first);
        Assert.False(second.IsCompleted);
    }

    /// <summary>Asks on the renderer's thread, as a click handler would, and returns the pending answer.</summary>
    private static async Task<Task<bool>> Ask(IRenderedComponent<ConfirmDialog> cut, string title)
    {
        Task<bool> answer = null!;
        // AskAsync runs on the renderer's dispatcher. The outer await only waits for the call to
        // be made, not for the answer.
        await cut.InvokeAsync(() => { answer = cut.Instance.AskAsync(title, "Wirklich?", "Löschen"); });
        return answer;
    }

    [Fact]
    public async Task AboutDialog_WithoutOptionalServices_ShowsVersionOnly()
    {
        // Build 0 marks a local build. With no UpdateService and no IAppDownloads registered,
        // neither the update button nor the download list appears.
        Services.AddSingleton(new AppEnvironment(new AppVersionInfo(new Version(1, 4, 2, 0), 0), AppPlatform.Android));
        var cut = Render<AboutDialog>();

        await cut.InvokeAsync(cut.Instance.Show);

        Assert.Contains("Android", cut.Markup);
        Assert.Contains("1.4.2", cut.Markup);
        Assert.Contains("lokaler Build", cut.Markup);
        Assert.DoesNotContain("Nach Updates suchen", cut.Markup);
        Assert.Empty(cut.FindAll(".list"));
    }

    [Fact]
    public async Task AboutDialog_WithAppDownloads_ListsThemSortedByPlatform()
    {
        // The dictionary lists windows first, but the expected order is android then windows, so
        // the list is sorted by key.
        Services.AddSingleton(new AppEnvironment(new AppVersionInfo(new Version(1, 4, 2, 57), 57), AppPlatform.Windows));
        Services.AddSingleton<IAppDownloads>(new Downloads(new AppRelease("1.4.2", new Dictionary<string, ReleaseFile>
        {
            ["windows"] = new("pvpayback-1.4.2.zip", 9_437_184),
            ["android"] = new("pvpayback-1.4.2.apk", 5_767_168),
        })));
        var cut = Render<AboutDialog>();

        await cut.InvokeAsync(cut.Instance.Show);

        Assert.Contains("57", cut.Find(".reference").TextContent);
        var items = cut.FindAll("a.list-item");
        Assert.Equal(["downloads/android", "downloads/windows"], items.Select(item => item.GetAttribute("href")));
        Assert.Contains("Android-App (APK)", items[0].TextContent);
        // 5,767,168 bytes / 1,048,576 = 5.5 MB.
        Assert.Contains("1.4.2 · 5,5 MB", items[0].TextContent);
        Assert.Contains("Windows-App (ZIP)", items[1].TextContent);
    }

    /// <summary>
    /// Supplies the release through Current as the IAppDownloads service.
    /// </summary>
    private sealed record Downloads(AppRelease? Current) : IAppDownloads;
}
