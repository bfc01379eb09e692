namespace Utility.Database
{
    /// <summary>
    /// SureLock's SQLite database (Cloud ID history, table CloudAccess), as DBUtils opens it.
    /// </summary>
    public static class SQLiteDBManager
    {
        public static string LiteDBConnectionString = "Data Source=SureLock.sqlite;Version=3";
    }
}
