/*
 * Registers and removes a Windows scheduled task that runs SureLockAPI.exe with the argument
 * "Start 0" whenever the current user logs on, with the highest available rights. CreateTask
 * writes a task XML file next to this assembly and passes it to schtasks. DeleteTask removes the
 * task by the same name, then deletes that file. Both log exceptions instead of throwing.
 */
using Utility.Logger;
using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace SureLockWin8.Common
{
    public class TaskScheduler
    {
        /// <summary>
        /// Same name in create and delete; it has no spaces, so it goes unquoted on the command
        /// line.
        /// </summary>
        private const string TASK_NAME = "selriRen_SureLock";

        public static void CreateTask()
        {
            try
            {
                string workingDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string taskFile = string.Format("{0}\\task.xml", workingDir);
                string exePath = string.Format("{0}\\SureLockAPI.exe", workingDir);
                if (File.Exists(exePath))
                {
                    string xml = GetTaskPayload(exePath);
                    // Encoding.Unicode writes UTF-16, matching the encoding named in the XML
                    // declaration that schtasks reads.
                    File.WriteAllText(taskFile, xml, Encoding.Unicode);

                    // /F replaces any existing task with this name instead of failing.
                    string arg = string.Format("/create /xml \"{0}\" /tn {1} /F", taskFile, TASK_NAME);
                    // Started without waiting, so the task may not be registered yet when
                    // CreateTask returns.
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = "schtasks",
                        Arguments = arg,
                        CreateNoWindow = true,
                        UseShellExecute = false
                    });
                }
                else
                {
                    Logger.LogMessage("SureLock API not present");
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private static string GetTaskPayload(string exePath)
        {
            string user = string.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName);
            string arg = "Start 0";
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version='1.0' encoding='UTF-16'?>" +
                "<Task version='1.2' xmlns='http://schemas.microsoft.com/windows/2004/02/mit/task'>");
            sb.Append(
                "<RegistrationInfo><Description>Starts SureLock</Description><URI>\\selriRen_SureLock</URI></RegistrationInfo>");
            sb.Append(string.Format("<Principals><Principal><UserId>{0}</UserId><RunLevel>HighestAvailable</RunLevel></Principal></Principals><Triggers><LogonTrigger><UserId>{0}</UserId></LogonTrigger></Triggers>", user));
            // PT0S removes the run-time limit, IgnoreNew skips a start while an instance is
            // running, and the battery settings let the task start and keep running on battery.
            sb.Append(string.Format("<Settings><AllowHardTerminate>false</AllowHardTerminate><DisallowStartIfOnBatteries>false</DisallowStartIfOnBatteries><StopIfGoingOnBatteries>false</StopIfGoingOnBatteries>" +
                "<ExecutionTimeLimit>PT0S</ExecutionTimeLimit><MultipleInstancesPolicy>IgnoreNew</MultipleInstancesPolicy><IdleSettings><StopOnIdleEnd>true</StopOnIdleEnd><RestartOnIdle>false</RestartOnIdle></IdleSettings></Settings>", user));
            sb.Append(
                string.Format(
                    "<Actions Context='Author'><Exec><Command>{0}</Command><Arguments>{1}</Arguments></Exec></Actions>",
                    exePath, arg));
            sb.Append("</Task>");
            return sb.ToString();
        }

        public static void DeleteTask()
        {
            try
            {
                string workingDir =
                                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string taskFile = string.Format("{0}\\task.xml", workingDir);
                string arg = string.Format("/delete /tn {0} /F", TASK_NAME);
                Process.Start(new ProcessStartInfo
                {
                    FileName = "schtasks",
                    Arguments = arg,
                    CreateNoWindow = true,
                    UseShellExecute = false
                });
                // The file is deleted even if schtasks has not finished or the task was never
                // created.
                if (File.Exists(taskFile))
                {
                    File.Delete(taskFile);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }
}
