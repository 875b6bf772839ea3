using System.Reflection;

namespace PvPayback.Core.Versioning;

public enum AppPlatform { Android, Windows, Unknown }

/// <summary>
/// The app's version. The assembly version's fourth part is the build number; 0 marks a local build.
/// </summary>
public sealed record AppVersionInfo(Version Version, int Build)
{
    public bool IsReleaseBuild => Build != 0;

    public static AppVersionInfo FromAssembly(Assembly assembly)
    {
        var version = assembly.GetName().Version ?? new Version(0, 0, 0, 0);
        return new AppVersionInfo(version, Math.Max(version.Revision, 0));
    }
}
