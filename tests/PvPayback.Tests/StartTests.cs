/*
 * Checks that the MAUI host, after MauiPlatform.Install points it at an empty temporary folder,
 * builds an app that creates pvpayback.db there, reports Android, registers no UpdateService, and
 * opens a window titled "PV Payback" whose page holds one BlazorWebView rendering Routes into
 * "#app".
 */
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using PvPayback.Core.Versioning;
using PvPayback.Maui;
using PvPayback.MauiHost;
using PvPayback.Shared;
using PvPayback.Shared.Services;

namespace PvPayback.Tests;

public class StartTests
{
    [Fact]
    public void CreateMauiApp_OnTheStandInPlatform_CreatesTheDatabaseAndTheWindow()
    {
        // TempPath creates a fresh temporary folder, so its directory starts empty and the
        // database check cannot pass on a leftover file.
        var dataFolder = Path.GetDirectoryName(TestSetup.TempPath("app"))!;
        MauiPlatform.Install(dataFolder);

        var app = MauiProgram.CreateMauiApp();

        Assert.True(File.Exists(Path.Combine(dataFolder, "pvpayback.db")));
        Assert.Equal(AppPlatform.Android, app.Services.GetRequiredService<AppEnvironment>().Platform);
        Assert.Null(app.Services.GetService<UpdateService>());
        var window = MauiPlatform.CreateWindow(app);
        Assert.Equal("PV Payback", window.Title);
        var root = Assert.Single(((BlazorWebView)((ContentPage)window.Page!).Content).RootComponents);
        Assert.Equal(("#app", typeof(Routes)), (root.Selector, root.ComponentType));
    }
}
