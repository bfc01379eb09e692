/*
 * Sends service and diagnostic log text into a queue tagged with a target file path, provides
 * direct append-to-file helpers, and detects changed content by keeping its MD5 hex digest in
 * Checksum.txt under a per-user application-data folder. ValidateCheckSum ties these together: it
 * hashes with ComputeHash, finds the folder through GetOrCreateAppDataFolder, then reads, creates
 * or rewrites the checksum file.
 */
using System.Text.RegularExpressions;
using System;
using System.IO;
using System.Text;

namespace SureLockWin8.Common
{
    public class Logger
    {
       internal static string logPath = @"C:\SureLock_ServiceLog.txt";
       internal static string diagLogPath = @"C:\SureLock_DiagnosticsLog.txt";

        public static void LogMessage(string message)
        {
            // Only enqueues an entry pairing the text with logPath; this method touches no file.
            LoggerThread.queue.Enqueue(new LogMessage(message, logPath));
        }

        public static void LogException(Exception exp)
        {
            //Logfile
            LoggerThread.queue.Enqueue(new LogMessage(exp.Message, logPath));
            LoggerThread.queue.Enqueue(new LogMessage(exp.StackTrace, logPath));
        }

        public static void DiagnosticLog(String message)
        {
            LoggerThread.queue.Enqueue(new LogMessage(message, diagLogPath));
        }

        /// <summary>
        /// Appends one line of timestamp and message, creating the file if it is absent; seeking to
        /// the end keeps the earlier text. Any failure is swallowed, so this method does not throw
        /// to callers.
        /// </summary>
        public static void LogToFile(string path, string message)
        {
            try
            {
                FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);
                StreamWriter m_streamWriter = new StreamWriter(fs);
                m_streamWriter.BaseStream.Seek(0, SeekOrigin.End);

                m_streamWriter.WriteLine(DateTime.Now + " " + message);
                m_streamWriter.Flush();
                m_streamWriter.Close();
                fs.Close();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Unlike LogToFile, FileMode.Open requires the file to already exist, exceptions propagate
        /// to the caller, and no timestamp is added.
        /// </summary>
        public static void WriteToFile(string path, string data)
        {
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Write);
            StreamWriter m_streamWriter = new StreamWriter(fs);
            m_streamWriter.BaseStream.Seek(0, SeekOrigin.End);

            m_streamWriter.WriteLine(data);
            m_streamWriter.Flush();
            m_streamWriter.Close();
            fs.Close();
        }

        /// <summary>
        /// Returns false when the stored digest was empty or differed, after storing the new one,
        /// so the next call with the same contents returns true; returns true on a match, when the
        /// file was missing, or on any exception.
        /// </summary>
        public static bool ValidateCheckSum(string contents)
        {
            try
            {
                string hash = ComputeHash(contents);
                string CheckSumPath = System.IO.Path.Combine(GetOrCreateAppDataFolder(), "Checksum.txt");
                if (System.IO.File.Exists(CheckSumPath))
                {
                    Logger.LogMessage("Checksum file exists");
                    string checkSumFileContent;
                    System.IO.StreamReader myFile = new System.IO.StreamReader(CheckSumPath);
                    checkSumFileContent = myFile.ReadToEnd();
                    myFile.Close();
                    if (string.IsNullOrEmpty(checkSumFileContent))
                    {
                        Logger.LogMessage("Check sum file is empty");
                        Logger.WriteToFile(CheckSumPath, hash);
                        return false;                        
                    }
                    else
                    {
                        // Whitespace is stripped because WriteToFile stores the hash followed by a
                        // line break, so a stored "ABC…\r\n" is compared as "ABC…".
                        checkSumFileContent = Regex.Replace(checkSumFileContent, @"[\r\n\t ]+", string.Empty);
                        if (!string.Equals(checkSumFileContent, hash))
                        {
                            // Truncates first because WriteToFile appends at the end; without this
                            // the old digest would remain in front of the new one.
                            System.IO.File.WriteAllText(CheckSumPath, string.Empty);
                            Logger.WriteToFile(CheckSumPath, hash);                            
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    Logger.LogMessage("Checksum does not exist");
                    // The new empty file sends the recursive call into the empty-file branch,
                    // which writes the hash; that call's false result is discarded and this call
                    // reports true.
                    createCheckSumFile(CheckSumPath);
                    ValidateCheckSum(contents);
                    return true;
                }               
            }
            catch(Exception stExp)
            {
                Logger.LogMessage("EXCEPTION :" + stExp.StackTrace);
                return true;
            }
        }

        public static void createCheckSumFile(string ChecksumPath)
        {
            Logger.LogMessage("Creating checksum file");
            FileStream fs = new FileStream(ChecksumPath, FileMode.Create, FileAccess.ReadWrite);
            fs.Close();
        }

        /// <summary>
        /// Resolves the per-user ApplicationData folder plus a "selriRen" subfolder, creating it on
        /// first use.
        /// </summary>
        public static string GetOrCreateAppDataFolder()
        {
            string commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            commonApplicationData = System.IO.Path.Combine(commonApplicationData, "selriRen");
            if (!System.IO.Directory.Exists(commonApplicationData))
            {
                Logger.LogMessage("Created selriRen Appdata folder");
                System.IO.Directory.CreateDirectory(commonApplicationData);
            }
            else
            {
                Logger.LogMessage("selriRen Appdata folder exists");
            }
            return commonApplicationData;
        }

        /// <summary>
        /// Non-ASCII characters become '?' before hashing; the 16-byte digest becomes 32 uppercase
        /// hex characters, e.g. byte 0x0A appends "0A".
        /// </summary>
        public static string ComputeHash(string contents)
        {
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(contents);
            byte[] hash = md5.ComputeHash(inputBytes);
            // convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
