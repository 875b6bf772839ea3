/*
 * Asks an update server whether a newer release exists. CheckAsync fetches release.json relative
 * to the server address and compares its version with the running app's. It reports an update only
 * when the release also lists a file for this platform. Network failures and unusable answers come
 * back as an error text rather than an exception.
 */
using System.Net.Http.Json;
using System.Text.Json;

namespace PvPayback.Shared.Services;

public sealed record AvailableUpdate(string Version, Uri Download);

public sealed record UpdateCheckResult(bool IsUpToDate, AvailableUpdate? Update, string? Error);

/// <summary>
/// Reads the update server's release.json and offers the release's file for this platform when the
/// release is newer than the app. Its download lies at downloads/{platform} on the server.
/// </summary>
public sealed class UpdateService(AppEnvironment environment, Uri server, IExternalLauncher launcher)
{
    /// <summary>
    /// One shared client for all checks. A timeout after 20 s surfaces as TaskCanceledException,
    /// which the first catch handles.
    /// </summary>
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(20) };

    public async Task<UpdateCheckResult> CheckAsync()
    {
        AppRelease? release;
        try
        {
            release = await Http.GetFromJsonAsync<AppRelease>(new Uri(server, "release.json"));
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException)
        {
            return new UpdateCheckResult(false, null, "Der Update-Server ist nicht erreichbar.");
        }
        catch (JsonException)
        {
            // Malformed JSON ends in the same invalid-answer result as a null body or an
            // unparsable version.
            release = null;
        }
        if (release is null || !Version.TryParse(release.AppVersion, out var version))
        {
            return new UpdateCheckResult(false, null, "Die Antwort des Update-Servers ist ungültig.");
        }

        // The key is the enum name in lower case, so Unknown looks for "unknown".
        var platform = environment.Platform.ToString().ToLowerInvariant();
        if (version > environment.Version.Version && release.Files?.ContainsKey(platform) == true)
        {
            return new UpdateCheckResult(false, new AvailableUpdate(release.AppVersion, new Uri(server, "downloads/" + platform)), null);
        }
        return new UpdateCheckResult(true, null, null);
    }

    public Task OpenDownloadAsync(AvailableUpdate update) => launcher.OpenAsync(update.Download);
}
