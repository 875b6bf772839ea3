using Microsoft.Maui.ApplicationModel;
using PvPayback.Shared.Services;

namespace PvPayback.Maui.Services;

/// <summary>Opens the address with the platform's default app, such as the browser.</summary>
public sealed class MauiExternalLauncher : IExternalLauncher
{
    public Task OpenAsync(Uri uri) => Launcher.Default.OpenAsync(uri);
}
