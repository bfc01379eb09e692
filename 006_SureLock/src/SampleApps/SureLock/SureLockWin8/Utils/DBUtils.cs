/*
 * Keeps a record of import state for each cloud id in the CloudAccess table of the SureLock.sqlite
 * SQLite database. Each public method opens its own connection. UpdateDB first updates the row for
 * a cloud id. When no row matched, it inserts one through the private overload on the same open
 * connection. Errors are logged rather than thrown.
 */
using System;
using System.Data.SQLite;
using Utility.Logger;

namespace SureLockWin8.Utils
{
    public class DBUtils
    {
        /// <summary>
        /// Opens a new connection for a single insert and closes it afterward. A failure is logged,
        /// and the caller gets no signal.
        /// </summary>
        public static void InsertIntoDB(string Cloudid,int IsImport,DateTime timeAt)
        {
            try
            {
                SQLiteConnection m_dbConnection = new SQLiteConnection("Data Source=SureLock.sqlite;Version=3");
                m_dbConnection.Open();
                InsertIntoDB(Cloudid, IsImport, timeAt, m_dbConnection);
                m_dbConnection.Close();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
        /// <summary>
        /// Needs a connection that is already open and leaves it open for the caller to close.
        /// Because of its own catch, a failed insert is logged here and never reaches UpdateDB.
        /// </summary>
        private static void InsertIntoDB(string Cloudid, int IsImport, DateTime timeAt, SQLiteConnection m_dbConnection)
        {
            try
            {
                // The values are given by position: NULL, then cloud id, import flag and time. The
                // table's column order must match this.
                string insertCmd = "INSERT into CloudAccess values(NULL,@cloudid,@isimport,@timeat)";
                SQLiteCommand cmd = new SQLiteCommand(insertCmd, m_dbConnection);
                cmd.Parameters.AddWithValue("@cloudid", Cloudid ?? string.Empty);
                cmd.Parameters.AddWithValue("@isimport", IsImport);
                // The time is stored as text from DateTime.ToString, so its format follows the
                // current culture.
                cmd.Parameters.AddWithValue("@timeat", timeAt.ToString());
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
        public static void UpdateDB(int isImport,string cloudID)
        {
            try
            {
                SQLiteConnection m_dbConnection = new SQLiteConnection("Data Source=SureLock.sqlite;Version=3");
                m_dbConnection.Open();
                string updateCmd = "UPDATE CloudAccess set isimport=@isimport,timeat=@timeat where cloudid=@cloudid";
                SQLiteCommand cmd = new SQLiteCommand(updateCmd, m_dbConnection);
                cmd.Parameters.AddWithValue("@isimport", isImport);
                cmd.Parameters.AddWithValue("@timeat", DateTime.Now.ToString());
                cmd.Parameters.AddWithValue("@cloudid", cloudID ?? string.Empty);
                // Zero affected rows means no row has this cloud id yet, with a null id matched as
                // an empty string. The same values are then inserted, with the time taken from a
                // second DateTime.Now call.
                if (cmd.ExecuteNonQuery() == 0)
                {
                    InsertIntoDB(cloudID, isImport, DateTime.Now,m_dbConnection);
                }
                m_dbConnection.Close();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }
}
