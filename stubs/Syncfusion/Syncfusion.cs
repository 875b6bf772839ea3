// Stand-in for Syncfusion.Licensing and the Syncfusion.Blazor service registration (not served).
using Microsoft.Extensions.DependencyInjection;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>Refuses every key: the stand-in never registers a licence.</summary>
        public static void RegisterLicense(string licenseKey) =>
            Console.Error.WriteLine("Syncfusion stand-in: licence key refused, no licence registered.");
    }
}

namespace Syncfusion.Blazor
{
    public static class SyncfusionBlazorServiceExtensions
    {
        /// <summary>The stand-in components need no services of their own.</summary>
        public static IServiceCollection AddSyncfusionBlazor(this IServiceCollection services) => services;
    }
}

namespace Syncfusion.Blazor.Popups
{
    public class CloseEventArgs : EventArgs;
}
