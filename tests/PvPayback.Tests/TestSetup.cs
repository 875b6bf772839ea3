using System.Globalization;
using System.Runtime.CompilerServices;

namespace PvPayback.Tests;

internal static class TestSetup
{
    /// <summary>The app runs in German; the formatted texts below are the German ones.</summary>
    [ModuleInitializer]
    internal static void UseGermanCulture() => CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");

    /// <summary>A path in a fresh temporary folder.</summary>
    internal static string TempPath(string name) => Path.Combine(Directory.CreateTempSubdirectory("pvpayback-").FullName, name);
}
