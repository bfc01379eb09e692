/*
 * Writes log lines through a background thread and keeps a hash of supplied text on disk. The
 * Logger methods only put LogMessage items, each carrying its target file path, onto the shared
 * LoggerThread.queue; the first use of LoggerThread starts one background thread that takes items
 * off the queue and appends each to its file with a timestamp. General messages and exceptions go
 * to one file in the temp folder and diagnostics to another. ValidateCheckSum hashes the given
 * text, compares the hash with one stored in a file under the common application data folder, and
 * rewrites that file whenever the two differ.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.IO;

namespace Utility.Logger
{
    public class Logger
    {
        #region Variables & properties
        /// <summary>
        /// Target file for LogMessage and LogException.
        /// </summary>
        private static string _message = Path.Combine(Path.GetTempPath(), "SureLock_ServiceLog.txt");
        /// <summary>
        /// Target file for DiagnosticLog.
        /// </summary>
        private static string _debug = Path.Combine(Path.GetTempPath(), "SureLock_DiagnosticsLog.txt");
        #endregion
        public static void LogMessage(string message)
        {
            LoggerThread.queue.Enqueue(new LogMessage(message, _message));
        }

        public static void LogException(Exception exp)
        {
            // The message and the stack trace go in as two separate queue entries, so they become
            // two timestamped lines.
            LoggerThread.queue.Enqueue(new LogMessage(exp.Message, _message));
            LoggerThread.queue.Enqueue(new LogMessage(exp.StackTrace, _message));
        }

        public static void DiagnosticLog(string message)
        {
            LoggerThread.queue.Enqueue(new LogMessage(message, _debug));
        }

        /// <summary>
        /// Appends one line with no timestamp, unlike LogToFile; FileMode.Open makes this throw
        /// when the file does not exist yet.
        /// </summary>
        public static void WriteToFile(string path, string data)
        {
            FileStream fileToRead = new FileStream(path, FileMode.Open, FileAccess.Write);
            StreamWriter strWrt = new StreamWriter(fileToRead);

            strWrt.BaseStream.Seek(0, SeekOrigin.End);
            strWrt.WriteLine(data);

            strWrt.Flush();
            strWrt.Close();
            fileToRead.Close();
        }

        /// <summary>
        /// Returns true only when the stored hash matches the hash of contents. It returns false
        /// after storing a new hash, and true when any exception is caught. With no file, it
        /// creates an empty one and calls itself: the file is then empty, so the hash is written
        /// and the result is false.
        /// </summary>
        public static bool ValidateCheckSum(string contents)
        {
            try
            {
                var calculatedCheckSum = ComputeHash(contents);
                var chksumPath = Path.Combine(GetProgramDataFolder(),"KIOSK_Checksum.info");
                if (File.Exists(chksumPath))
                {
                    LogMessage("Kiosk Checksum File exist");
                    System.IO.StreamReader file = new System.IO.StreamReader(@chksumPath);
                    string storedCheckSum = file.ReadToEnd();
                    file.Close();
                    if (string.IsNullOrEmpty(storedCheckSum))
                    {
                        LogMessage("Storing calculated CheckSum in File");
                        WriteToFile(chksumPath, calculatedCheckSum);
                        return false;
                    }
                    else
                    {
                        // WriteToFile ends the stored hash with a line break, so tabs, newlines,
                        // carriage returns and spaces are stripped before the comparison.
                        storedCheckSum = System.Text.RegularExpressions.Regex.Replace(storedCheckSum, @"\t|\n|\r| ", string.Empty);
                        if (!string.Equals(storedCheckSum, calculatedCheckSum))
                        {
                            // The file is emptied first because WriteToFile appends; without this,
                            // old and new hashes would be joined together.
                            File.WriteAllText(chksumPath, String.Empty);

                            WriteToFile(chksumPath, calculatedCheckSum);
                            return false;
                        }
                    }
                    return true;
                }
                else
                {
                    LogMessage("No file.Try to create checkSum file");
                    createCheckSumFile(chksumPath);
                    return ValidateCheckSum(contents);
                }
            }
            catch (System.Exception exp)
            {
                LogMessage("Validation of Check Sum failed :" + "/n" + exp.StackTrace);
            }
            return true;
        }
        public static void createCheckSumFile(string ChecksumPath)
        {
            LogMessage("Creating Check Sum File");
            using (new FileStream(ChecksumPath, FileMode.Create, FileAccess.ReadWrite)) { }
        }

        /// <summary>
        /// Returns the application's folder under the common application data path, creating it
        /// when absent, and logs either case on every call.
        /// </summary>
        public static string GetProgramDataFolder()
        {
            var programDataLocation = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            programDataLocation = Path.Combine(programDataLocation, "Calranex PRIVAVIA");
            if (!Directory.Exists(programDataLocation))
            {
                LogMessage("ProgramDataLocation not exist");
                Directory.CreateDirectory(programDataLocation);
            }
            else
            {
                LogMessage("ProgramDataLocation exist");
            }
            return programDataLocation;
        }

        /// <summary>
        /// Hashes the ASCII bytes of contents with MD5 and returns 32 lowercase hex characters;
        /// characters outside ASCII are all encoded as the same replacement byte before hashing.
        /// </summary>
        public static string ComputeHash(string contents)
        {
            var data = contents;
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] bytes = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(data));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                sb.Append(bytes[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }

    public class LoggerThread
    {
        /// <summary>
        /// Shared between every producer in Logger and the single consumer in DoWork.
        /// </summary>
        public static BlockingQueue<LogMessage> queue = new BlockingQueue<LogMessage>(600);
        static Thread loggerThread = new Thread(DoWork);
        /// <summary>
        /// Kept across loop passes and replaced only when the current item's path exists.
        /// </summary>
        static FileInfo fileInfo = null;

        /// <summary>
        /// Runs on first access to LoggerThread, so the thread starts with the first enqueue; as a
        /// background thread it does not keep the process alive.
        /// </summary>
        static LoggerThread()
        {
            loggerThread.IsBackground = true;
            loggerThread.Start();
        }

        /// <summary>
        /// Loops forever: takes the next item, deletes its file once fileInfo reports more than 8 ×
        /// 1048576 = 8,388,608 bytes, then appends the message. Every exception is swallowed, so
        /// one bad item does not stop the loop.
        /// </summary>
        public static void DoWork()
        {
            LogMessage log = null;
            string path = null;
            while (true)
            {
                try
                {
                    log = queue.Dequeue();
                    path = log.path;
                    if (File.Exists(path))
                    {
                        fileInfo = new FileInfo(path);
                    }
                    if (fileInfo != null && fileInfo.Length > 8 * 1048576)
                    {
                        File.Delete(path);
                    }

                    // After a delete, OpenOrCreate in LogToFile starts a new file.
                    LogToFile(path, log.message);

                }
                catch (Exception)
                {
                }

            }

        }

        private static void LogToFile(string path, string message)
        {
            try
            {
                // OpenOrCreate plus the seek to the end appends, creating the file if needed; a
                // failed write is dropped without notice.
                FileStream fileToRead = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);
                StreamWriter strWrt = new StreamWriter(fileToRead);

                strWrt.BaseStream.Seek(0, SeekOrigin.End);
                strWrt.WriteLine(DateTime.Now + " : " + message);

                strWrt.Flush();
                strWrt.Close();
                fileToRead.Close();
            }
            catch (Exception)
            {

            }
        }
    }

}
