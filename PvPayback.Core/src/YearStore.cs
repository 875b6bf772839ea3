/*
 * Keeps one row per year in a SQLite table whose primary key is the year. Each call opens its own
 * connection from the path and disposes it when done, so no connection is shared between calls.
 * InitializeAsync must run before listing, saving or deleting, because those calls need the table.
 * Saving a year that is already stored overwrites it.
 */
using Microsoft.Data.Sqlite;

namespace PvPayback.Core;

/// <summary>
/// The SQLite file holding one record a year. Decimals are stored as text so no value is rounded.
/// </summary>
public sealed class YearStore(string databasePath)
{
    /// <summary>
    /// This order must match the reader indexes 0 to 5 in ListAsync and the VALUES list in
    /// SaveAsync. Reordering it breaks both.
    /// </summary>
    private const string Columns = "year, production, feed_in, grid_purchase, purchase_price, feed_in_tariff";

    /// <summary>
    /// IF NOT EXISTS makes a repeated call harmless on an existing file. The year primary key is
    /// what lets INSERT OR REPLACE overwrite a stored year.
    /// </summary>
    public Task InitializeAsync() => ExecuteAsync(
        "CREATE TABLE IF NOT EXISTS years (year INTEGER PRIMARY KEY, production TEXT NOT NULL, feed_in TEXT NOT NULL, " +
        "grid_purchase TEXT NOT NULL, purchase_price TEXT NOT NULL, feed_in_tariff TEXT NOT NULL)");

    /// <summary>All stored years, newest first.</summary>
    public async Task<IReadOnlyList<YearRecord>> ListAsync()
    {
        await using var connection = await OpenAsync();
        await using var command = connection.CreateCommand();
        command.CommandText = $"SELECT {Columns} FROM years ORDER BY year DESC";
        await using var reader = await command.ExecuteReaderAsync();
        var years = new List<YearRecord>();
        while (await reader.ReadAsync())
        {
            // GetDecimal parses the TEXT columns back into decimals, in the order given by
            // Columns.
            years.Add(new YearRecord(reader.GetInt32(0), reader.GetDecimal(1), reader.GetDecimal(2),
                reader.GetDecimal(3), reader.GetDecimal(4), reader.GetDecimal(5)));
        }
        return years;
    }

    /// <summary>Inserts the year, or replaces it when that year is already stored.</summary>
    public Task SaveAsync(YearRecord record) => ExecuteAsync(
        $"INSERT OR REPLACE INTO years ({Columns}) VALUES ($year, $production, $feedIn, $gridPurchase, $purchasePrice, $feedInTariff)",
        ("$year", record.Year), ("$production", record.Production), ("$feedIn", record.FeedIn),
        ("$gridPurchase", record.GridPurchase), ("$purchasePrice", record.PurchasePrice), ("$feedInTariff", record.FeedInTariff));

    /// <summary>
    /// A year that is not stored matches no row, so nothing is deleted and no error is raised.
    /// </summary>
    public Task DeleteAsync(int year) => ExecuteAsync("DELETE FROM years WHERE year = $year", ("$year", year));

    private async Task<SqliteConnection> OpenAsync()
    {
        var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = databasePath }.ToString());
        await connection.OpenAsync();
        return connection;
    }

    private async Task ExecuteAsync(string sql, params (string Name, object Value)[] parameters)
    {
        await using var connection = await OpenAsync();
        await using var command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (var (name, value) in parameters)
        {
            // AddWithValue takes the SQLite type from the value, so decimals are bound as text,
            // matching the TEXT columns.
            command.Parameters.AddWithValue(name, value);
        }
        await command.ExecuteNonQueryAsync();
    }
}
