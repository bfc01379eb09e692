using System;
using System.Data.SQLite;
using System.IO;
using System.Text;
using SureLockWin8.Model;

/// <summary>
/// SureLock Analytics data: one row per launch (application, website or SureLock screen) in SureLock's SQLite
/// database (connection string of the string table), counted and exported to a text file.
/// </summary>
public static class AnalyticsExporter
{
    private const string CreateTable = "CREATE TABLE IF NOT EXISTS SureLockAnalytics(ID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, Path TEXT, LaunchedAt TEXT)";

    private static SQLiteConnection Open()
    {
        var connection = new SQLiteConnection(StringTable.GetString(-586879579));
        connection.Open();
        new SQLiteCommand(CreateTable, connection).ExecuteNonQuery();
        return connection;
    }

    /// <summary>
    /// Records a launch while analytics is enabled.
    /// </summary>
    public static void RecordLaunch(RootModel rootModel, string name, string path)
    {
        if (!rootModel.ssModel.AnalyticsModel.EnableAnalytics)
            return;
        try
        {
            using (var connection = Open())
            {
                var command = new SQLiteCommand("INSERT INTO SureLockAnalytics(Name, Path, LaunchedAt) VALUES(@name, @path, @at)", connection);
                command.Parameters.AddWithValue("@name", name ?? string.Empty);
                command.Parameters.AddWithValue("@path", path ?? string.Empty);
                command.Parameters.AddWithValue("@at", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                command.ExecuteNonQuery();
            }
        }
        catch (Exception ex)
        {
            Utility.Logger.Logger.LogException(ex);
        }
    }

    public static int GetRecordCount()
    {
        using (var connection = Open())
        {
            return Convert.ToInt32(new SQLiteCommand("SELECT COUNT(*) FROM SureLockAnalytics", connection).ExecuteScalar());
        }
    }

    /// <summary>
    /// Whether the SureLock Analytics screen itself was opened since the data was last cleared.
    /// </summary>
    public static bool IsAnalyticsScreenOpened()
    {
        using (var connection = Open())
        {
            var command = new SQLiteCommand("SELECT COUNT(*) FROM SureLockAnalytics WHERE Name = @name", connection);
            command.Parameters.AddWithValue("@name", StringTable.GetString(-586910432));
            return Convert.ToInt32(command.ExecuteScalar()) > 0;
        }
    }

    /// <summary>
    /// Writes the records to a text file, one tab-separated line each.
    /// </summary>
    public static bool ExportPasswordFile(RootModel rootModel, string path)
    {
        try
        {
            var text = new StringBuilder("Name\tPath\tLaunched at").AppendLine();
            using (var connection = Open())
            using (var reader = new SQLiteCommand("SELECT Name, Path, LaunchedAt FROM SureLockAnalytics ORDER BY ID", connection).ExecuteReader())
            {
                while (reader.Read())
                    text.Append(reader.GetString(0)).Append('\t').Append(reader.GetString(1)).Append('\t').AppendLine(reader.GetString(2));
            }
            File.WriteAllText(path, text.ToString());
            return true;
        }
        catch (Exception ex)
        {
            Utility.Logger.Logger.LogException(ex);
            return false;
        }
    }
}
