using Utility.Database;
using System;
using System.Data.SQLite;

/// <summary>
/// This class has methods to perform database operations related to the SureLock Lite application.
/// </summary>
public sealed class SqliteEventLog
{
    /// <summary>
    /// Logs the exception if any of the methods fails.
    /// Remaps the package name to id if package exists in Lite database.
    /// </summary>
    /// <param name="exists">Flag which tells whether application exists in Lite.</param>
    /// <param name="packageId">The package id of the application.</param>
    /// <param name="lastStatusUpdateTime">The time of the last status update.</param>
    public static void WriteLogEntry(string exists, int packageId, DateTime lastStatusUpdateTime)
    {
        SQLiteConnection liteConnection = null;
        try
        {
            liteConnection = new SQLiteConnection(SQLiteDBManager.LiteDBConnectionString);
            liteConnection.Open();
            WriteLogEntry(exists, packageId, lastStatusUpdateTime, liteConnection);
            liteConnection.Close();
        }
        catch (Exception exception)
        {
            Utility.Logger.Logger.LogException(exception);
        }
    }

    /// <summary>
    /// Logs the exception if the method fails.
    /// Remaps the package name to id if package exists in Lite database.
    /// </summary>
    /// <param name="exists">Flag which tells whether application exists in Lite.</param>
    /// <param name="packageId">The package id of the application.</param>
    /// <param name="lastStatusUpdateTime">The time of the last status update.</param>
    /// <param name="liteConnection">The SQLite connection object for saved Lite database.</param>
    private static void WriteLogEntry(string exists, int packageId, DateTime lastStatusUpdateTime,
        SQLiteConnection liteConnection)
    {
        try
        {
            var command =
                new SQLiteCommand(
                    "INSERT into CloudAccess values(NULL,@exists,@packageId,@lastStatusUpdateTime);", liteConnection);
            command.Parameters.AddWithValue("@exists", exists);
            command.Parameters.AddWithValue("@packageId", packageId);
            command.Parameters.AddWithValue("@lastStatusUpdateTime", lastStatusUpdateTime.ToString());
            command.ExecuteNonQuery();
        }
        catch (Exception exception)
        {
            Utility.Logger.Logger.LogException(exception);
        }
    }

    /// <summary>
    /// Logs the exception if any of the methods fails.
    /// Updates the status of the application and writes a new entry when no row was updated.
    /// </summary>
    /// <param name="packageId">The package id of the application.</param>
    /// <param name="agentName">The name of the application.</param>
    public static void SaveRecord(int packageId, string agentName)
    {
        SQLiteConnection liteConnection = null;
        try
        {
            liteConnection = new SQLiteConnection(SQLiteDBManager.LiteDBConnectionString);
            liteConnection.Open();
            var command =
                   new SQLiteCommand(
                       "UPDATE CloudAccess set isimport=@packageId,timeat=@lastStatusUpdateTime where cloudid=@agentName;", liteConnection);
            command.Parameters.AddWithValue("@packageId", packageId);
            command.Parameters.AddWithValue("@lastStatusUpdateTime", DateTime.Now.ToString());
            command.Parameters.AddWithValue("@agentName", agentName);
            if (command.ExecuteNonQuery() == 0)
                WriteLogEntry(agentName, packageId, DateTime.Now, liteConnection);
            liteConnection.Close();
        }
        catch (Exception exception)
        {
            Utility.Logger.Logger.LogException(exception);
        }
    }
}
