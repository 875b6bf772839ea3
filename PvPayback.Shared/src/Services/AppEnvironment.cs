/*
 * Holds the running app's version and platform for the UI and the update check. PlatformName gives
 * a display name, with a fallback text for Unknown.
 */
using PvPayback.Core.Versioning;

namespace PvPayback.Shared.Services;

/// <summary>The running app's version and platform.</summary>
public sealed class AppEnvironment(AppVersionInfo version, AppPlatform platform)
{
    public AppVersionInfo Version { get; } = version;
    public AppPlatform Platform { get; } = platform;

    public string PlatformName => Platform switch
    {
        AppPlatform.Android => "Android",
        AppPlatform.Windows => "Windows",
        _ => "Unbekannte Plattform"
    };
}
