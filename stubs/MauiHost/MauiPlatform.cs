// Stand-in for the parts of the MAUI platform (Android) that the app uses: Essentials' FileSystem,
// DeviceInfo, Launcher and Share, and the creation of the app's window.
using System.Reflection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;

namespace PvPayback.MauiHost;

public static class MauiPlatform
{
    /// <summary>Installs the Essentials stand-ins; app data and cache go to <paramref name="dataFolder"/>.</summary>
    public static void Install(string dataFolder)
    {
        Directory.CreateDirectory(Path.Combine(dataFolder, "cache"));
        // The Essentials setters are not public, since a real platform sets them from inside MAUI;
        // the stand-ins can only be installed through reflection.
        Set(typeof(FileSystem), "SetCurrent", new StandInFileSystem(dataFolder));
        Set(typeof(DeviceInfo), "SetCurrent", new StandInDeviceInfo());
        Set(typeof(Launcher), "SetDefault", new StandInLauncher());
        Set(typeof(Share), "SetDefault", new StandInShare());
    }

    /// <summary>Creates the app's window as the platform does when the app starts.</summary>
    public static Window CreateWindow(MauiApp app) =>
        (Window)app.Services.GetRequiredService<IApplication>().CreateWindow(new ActivationState(new MauiContext(app.Services)));

    private static void Set(Type type, string setter, object value) =>
        type.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [value]);

    private sealed class StandInFileSystem(string dataFolder) : IFileSystem
    {
        public string AppDataDirectory => dataFolder;
        public string CacheDirectory => Path.Combine(dataFolder, "cache");

        // The app package is the host's output folder.
        public Task<Stream> OpenAppPackageFileAsync(string filename) =>
            Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

        public Task<bool> AppPackageFileExistsAsync(string filename) =>
            Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    private sealed class StandInDeviceInfo : IDeviceInfo
    {
        public string Model => "MAUI host stand-in";
        public string Manufacturer => "PV Payback";
        public string Name => Environment.MachineName;
        public string VersionString => Version.ToString();
        public Version Version => new(14, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Virtual;
    }

    /// <summary>Prints what the platform would open.</summary>
    private sealed class StandInLauncher : ILauncher
    {
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
        public Task<bool> OpenAsync(Uri uri) => Print($"Launcher: would open {uri}");
        public Task<bool> OpenAsync(OpenFileRequest request) => Print($"Launcher: would open {request.File?.FullPath}");
        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }

    /// <summary>Prints what the share sheet would offer.</summary>
    private sealed class StandInShare : IShare
    {
        public Task RequestAsync(ShareTextRequest request) => Print($"Share: would share {request.Text ?? request.Uri}");
        public Task RequestAsync(ShareFileRequest request) => Print($"Share: would share {request.File?.FullPath}");
        public Task RequestAsync(ShareMultipleFilesRequest request) =>
            Print($"Share: would share {string.Join(", ", request.Files?.Select(file => file.FullPath) ?? [])}");
    }

    private static Task<bool> Print(string line)
    {
        Console.WriteLine(line);
        return Task.FromResult(true);
    }
}
