/*
 * Tests the core without UI. It checks the figures derived from one year, the store's save,
 * replace, list and delete on a temporary SQLite file, and how the build number is read from an
 * assembly version.
 */
using Microsoft.Extensions.DependencyInjection;
using PvPayback.Core;
using PvPayback.Core.Calculation;
using PvPayback.Core.Versioning;

namespace PvPayback.Tests;

public class CoreTests
{
    [Fact]
    public void PeriodTotals_ComputesBenefitAndRates()
    {
        // Self-consumption 5000 − 3000 = 2000. Rate 2000 / 5000 = 0.4. Autarky 2000 / (2000 +
        // 2000) = 0.5. Benefit 600 + 240 = 840.
        var totals = PeriodTotals.FromYear(new YearRecord(2024, 5000m, 3000m, 2000m, 0.30m, 0.08m));

        Assert.Equal(5000m, totals.Production);
        Assert.Equal(2000m, totals.SelfConsumption);
        Assert.Equal(2000m * 0.30m + 3000m * 0.08m, totals.Benefit);
        Assert.Equal(0.4m, totals.SelfConsumptionRate);
        Assert.Equal(0.5m, totals.Autarky);
    }

    [Fact]
    public void PeriodTotals_ZeroDivisorGivesNullRate()
    {
        // Production and self-consumption plus grid purchase are both 0, so both divisors are 0.
        var totals = PeriodTotals.FromYear(new YearRecord(2024, 0m, 0m, 0m, 0.30m, 0.08m));

        Assert.Null(totals.SelfConsumptionRate);
        Assert.Null(totals.Autarky);
    }

    [Fact]
    public async Task Store_SavesReplacesAndDeletesYears()
    {
        var services = new ServiceCollection().AddPvPaybackCore(TestSetup.TempPath("pvpayback.db")).BuildServiceProvider();
        services.InitializePvPaybackDatabase();
        var store = services.GetRequiredService<YearStore>();

        await store.SaveAsync(new YearRecord(2023, 4000m, 2500m, 2100m, 0.32m, 0.082m));
        await store.SaveAsync(new YearRecord(2024, 5000m, 3000m, 2000m, 0.30m, 0.08m));
        // Saving 2023 again replaces the first 2023 row instead of adding a second one. The list
        // then comes back newest first.
        await store.SaveAsync(new YearRecord(2023, 4100m, 2600m, 2200m, 0.33m, 0.081m));
        Assert.Equal(
            [new YearRecord(2024, 5000m, 3000m, 2000m, 0.30m, 0.08m), new YearRecord(2023, 4100m, 2600m, 2200m, 0.33m, 0.081m)],
            await store.ListAsync());

        await store.DeleteAsync(2024);
        Assert.Equal([2023], (await store.ListAsync()).Select(year => year.Year));
    }

    [Fact]
    public void AppVersionInfo_FourthPartIsTheBuildNumber()
    {
        // Revision 0 gives build 0, which counts as a local build.
        var local = AppVersionInfo.FromAssembly(AssemblyWithVersion("1.2.3.0"));
        var release = AppVersionInfo.FromAssembly(AssemblyWithVersion("1.2.3.57"));

        Assert.False(local.IsReleaseBuild);
        Assert.True(release.IsReleaseBuild);
        Assert.Equal(57, release.Build);
        Assert.Equal(new Version(1, 2, 3, 57), release.Version);
    }

    /// <summary>
    /// Builds an in-memory assembly only so that FromAssembly can read the chosen version from it.
    /// </summary>
    private static System.Reflection.Assembly AssemblyWithVersion(string version) =>
        System.Reflection.Emit.AssemblyBuilder.DefineDynamicAssembly(
            new System.Reflection.AssemblyName("Versioned") { Version = new Version(version) },
            System.Reflection.Emit.AssemblyBuilderAccess.Run);
}
