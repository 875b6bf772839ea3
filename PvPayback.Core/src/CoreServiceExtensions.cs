using Microsoft.Extensions.DependencyInjection;

namespace PvPayback.Core;

public static class CoreServiceExtensions
{
    /// <summary>Registers the year store on the SQLite file at <paramref name="databasePath"/>.</summary>
    public static IServiceCollection AddPvPaybackCore(this IServiceCollection services, string databasePath) =>
        services.AddSingleton(new YearStore(databasePath));

    /// <summary>Creates the schema when the database file does not have it yet.</summary>
    public static void InitializePvPaybackDatabase(this IServiceProvider services) =>
        services.GetRequiredService<YearStore>().InitializeAsync().GetAwaiter().GetResult();
}
