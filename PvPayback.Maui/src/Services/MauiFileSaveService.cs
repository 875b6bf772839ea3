using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Storage;
using PvPayback.Shared.Services;

namespace PvPayback.Maui.Services;

/// <summary>Writes the file into the app's cache folder, then offers it through the share sheet.</summary>
public sealed class MauiFileSaveService : IFileSaveService
{
    public async Task SaveAsync(string fileName, byte[] content)
    {
        var path = Path.Combine(FileSystem.CacheDirectory, fileName);
        await File.WriteAllBytesAsync(path, content);
        await Share.Default.RequestAsync(new ShareFileRequest(fileName, new ShareFile(path)));
    }
}
