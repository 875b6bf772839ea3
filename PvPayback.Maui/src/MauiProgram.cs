/*
 * Builds the MAUI app host: it sets German culture, registers the Syncfusion license and the app's
 * services, then initializes the database. Settings come from AssemblyMetadata attributes read
 * through Metadata, which turns missing or empty values into null so that optional pieces are
 * skipped. The update service is registered only when the update URL metadata parses as an
 * absolute URI.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.IO;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Storage;
using Microsoft.Extensions.DependencyInjection;
using PvPayback.Core;
using PvPayback.Core.Versioning;
using PvPayback.Maui.Services;
using PvPayback.Shared.Services;
using Syncfusion.Blazor;
using Syncfusion.Licensing;

namespace PvPayback.Maui;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
        // Sets both the defaults for new threads and the current thread, so formatting is German
        // everywhere; for example, 1234.5 formats as "1234,5".
        var germanCulture = new CultureInfo("de-DE");
        CultureInfo.DefaultThreadCurrentCulture = germanCulture;
        CultureInfo.DefaultThreadCurrentUICulture = germanCulture;
        CultureInfo.CurrentCulture = germanCulture;
        CultureInfo.CurrentUICulture = germanCulture;
        // Runs before the builder exists and before any Syncfusion service is added, and is
        // skipped when there is no key metadata.
        RegisterSyncfusionLicense();

        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>();

        builder.Services.AddMauiBlazorWebView();
        builder.Services.AddSyncfusionBlazor();
        builder.Services.AddPvPaybackCore(Path.Combine(FileSystem.AppDataDirectory, "pvpayback.db"));
        builder.Services.AddPvPaybackUi();
        builder.Services.AddSingleton<IFileSaveService, MauiFileSaveService>();
        var environment = new AppEnvironment(
            AppVersionInfo.FromAssembly(typeof(MauiProgram).Assembly),
            CurrentPlatform());
        builder.Services.AddSingleton(environment);
        var updateServerUrl = Metadata("UpdateServerUrl");
        if (updateServerUrl is not null && Uri.TryCreate(updateServerUrl, UriKind.Absolute, out var updateUri))
        {
            builder.Services.AddSingleton(new UpdateService(environment, updateUri, new MauiExternalLauncher()));
        }

        var app = builder.Build();
        // Needs the built service provider, so it runs after Build and before the app is returned.
        app.Services.InitializePvPaybackDatabase();
        return app;
    }

    private static void RegisterSyncfusionLicense()
    {
        var key = Metadata("SyncfusionLicenseKey");
        if (key is not null)
        {
            SyncfusionLicenseProvider.RegisterLicense(key);
        }
    }

    private static string? Metadata(string key)
    {
        var value = typeof(MauiProgram).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
            .FirstOrDefault(attribute => attribute.Key == key)?.Value;
        return value is { Length: > 0 } ? value : null;
    }

    private static AppPlatform CurrentPlatform()
    {
        if (DeviceInfo.Platform == DevicePlatform.Android) return AppPlatform.Android;
        // Any platform other than Android or WinUI maps to Unknown.
        return DeviceInfo.Platform == DevicePlatform.WinUI ? AppPlatform.Windows : AppPlatform.Unknown;
    }
}
