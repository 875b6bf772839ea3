namespace PvPayback.Shared.Services;

/// <summary>A release: its version and one file per platform key ("android", "windows").</summary>
public sealed record AppRelease(string AppVersion, IReadOnlyDictionary<string, ReleaseFile> Files);

public sealed record ReleaseFile(string File, long Size);

/// <summary>App downloads that a host offers; the MAUI app registers none.</summary>
public interface IAppDownloads
{
    AppRelease? Current { get; }
}

/// <summary>Opens an address outside the app, such as a download in the browser.</summary>
public interface IExternalLauncher
{
    Task OpenAsync(Uri uri);
}

/// <summary>Hands a file that the app made to the user.</summary>
public interface IFileSaveService
{
    Task SaveAsync(string fileName, byte[] content);
}
