/*
 * Command-line bridge that turns its arguments into calls on an ISureLock service reached over a
 * local named pipe, or into a launch of the kiosk starter executable. Main does nothing unless at
 * least one argument is given and "Start Kiosk.exe" sits beside this assembly. The first argument
 * picks the command and the argument count must match it exactly, otherwise the command is
 * silently skipped. For ResetPassword and GetPasscode, if nothing is listening on the pipe, the
 * same command is re-run through Surelock.exe, and that process's output is echoed to this
 * console.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using Utility.Enum;
using Utility.Interfaces;

namespace SureLockAPI
{
    internal class Program
    {
        /// <summary>
        /// Builds a proxy over an unsecured named-pipe binding; no connection is opened here, so a
        /// missing listener only surfaces on the first service call.
        /// </summary>
        private static ISureLock GetConnection()
        {
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            var endpoint = new EndpointAddress("net.pipe://localhost/selriren/surelockapi");
            return ChannelFactory<ISureLock>.CreateChannel(binding, endpoint);
        }

        private static void Main(string[] args)
        {
            // Resolved from the assembly's own folder rather than the working directory, so the
            // tool behaves the same wherever it is invoked from.
            string startKiosk = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Start Kiosk.exe";

            if (args.Length > 0 && File.Exists(startKiosk))
            {
                string firstArg = args[0];

                try
                {
                    switch (firstArg)
                    {
                        case "Start":
                            // "Start 0" launches a plain start and "Start 1" launches with the
                            // Reboot flag; any other second argument does nothing.
                            if (args.Length == 2)
                            {
                                string isReboot = args[1];

                                if (isReboot.Equals("0"))
                                {
                                    Process.Start(startKiosk, "Start");
                                }
                                else if (isReboot.Equals("1"))
                                {
                                    Process.Start(startKiosk, "Start Reboot");
                                }
                            }
                            break;

                        case "Exit":
                            {
                                if (args.Length == 3)
                                {
                                    var socketConnection = GetConnection();

                                    // Stays null for any reboot code other than "0" or "1", which
                                    // makes the Exit call below skip without error.
                                    RebootType? rebootType = null;

                                    switch (args[2])
                                    {
                                        case "0":
                                            rebootType = RebootType.None;
                                            break;

                                        case "1":
                                            rebootType = RebootType.Soft;
                                            break;
                                    }

                                    if (socketConnection != null && rebootType != null)
                                    {
                                        // args[1] is handed to Exit unchanged; for example "Exit x
                                        // 1" calls Exit("x", RebootType.Soft).
                                        socketConnection.Exit(args[1], rebootType.Value);
                                    }
                                }

                                break;
                            }
                        case "Refresh":
                            if (args.Length == 1)
                            {
                                var socketConnection = GetConnection();

                                if (socketConnection != null)
                                {
                                    socketConnection.RefreshHomeScreen();
                                }
                            }

                            break;

                        case "ResetPassword":
                            if (args.Length == 3)
                            {
                                var socketConnection = GetConnection();

                                try
                                {
                                    if (socketConnection != null)
                                    {
                                        Console.WriteLine(socketConnection.ResetPassword(args[1], args[2]));
                                    }
                                }
                                catch (EndpointNotFoundException)
                                {
                                    if (IsSureLockInstalled())
                                    {
                                        // Rebuilds the original command line, quoting each user
                                        // value so spaces or quotes in it reach the child process
                                        // as a single argument.
                                        StartProcess(args[0] + " " + QuoteArgument(args[1]) + " " + QuoteArgument(args[2]));
                                    }
                                }
                            }
                            else
                            {
                                Console.WriteLine("Arguments Length should be 3");
                            }
                            break;

                        case "GetPasscode":
                            if (args.Length == 2)
                            {
                                var socketConnection = GetConnection();

                                try
                                {
                                    if (socketConnection != null)
                                    {
                                        Console.WriteLine(socketConnection.GetResetPasscode(args[1]));
                                    }
                                }
                                catch (EndpointNotFoundException)
                                {
                                    if (IsSureLockInstalled())
                                    {
                                        StartProcess(args[0] + " " + QuoteArgument(args[1]));
                                    }
                                }
                            }
                            else
                            {
                                Console.WriteLine("Arguments Length should be 2");
                            }

                            break;

                        case "SureLockAnalytics":
                            {
                                // The second argument selects the analytics action: "0" disables
                                // with no value, "1" enables and passes args[2], and "2" exports;
                                // each requires its exact argument count.
                                if (args.Length > 1)
                                {
                                    switch (args[1])
                                    {
                                        case "0":
                                            if (args.Length == 2)
                                            {
                                                var socketConnection = GetConnection();

                                                if (socketConnection != null)
                                                {
                                                    socketConnection.SureLockAnalytics(false, null);
                                                }
                                            }

                                            break;

                                        case "1":
                                            if (args.Length == 3)
                                            {
                                                var socketConnection = GetConnection();

                                                if (socketConnection != null)
                                                {
                                                    socketConnection.SureLockAnalytics(true, args[2]);
                                                }
                                            }
                                            break;

                                        case "2":
                                            if (args.Length == 2)
                                            {
                                                var socketConnection = GetConnection();

                                                if (socketConnection != null)
                                                {
                                                    socketConnection.ExportSureLockAnalytics();
                                                }
                                            }
                                            break;
                                    }

                                    break;
                                }
                                break;
                            }
                    }

                    // NetworkSettings has no case in the switch above, so it passes through
                    // unmatched and is handled here only as "NetworkSettings 0".
                    if ((firstArg.Equals("NetworkSettings")) && args.Length == 2 && args[1].Equals("0"))
                    {
                        var socketConnection = GetConnection();

                        if (socketConnection != null)
                        {
                            socketConnection.OpenNetworkSettings();
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }

        /// <summary>
        /// Shared by both standard output and standard error; null marks the end of a stream and
        /// blank lines are dropped, so only non-empty lines are echoed.
        /// </summary>
        private static void process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            var s = e.Data;
            if (!string.IsNullOrWhiteSpace(s))
            {
                Console.WriteLine(s);
            }
        }

        private static void StartProcess(string args)
        {
            // Launched by bare file name, not from the folder IsSureLockInstalled checks.
            // Redirection requires UseShellExecute to be false.
            var proc = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = "Surelock.exe",
                    Arguments = args,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                }
            };

            proc.ErrorDataReceived += process_OutputDataReceived;
            proc.OutputDataReceived += process_OutputDataReceived;
            proc.EnableRaisingEvents = true;
            // The asynchronous reads can only begin after Start; handlers were attached first so
            // no early line is lost.
            proc.Start();
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();
            // Blocks until the child exits so its output is printed before this program returns.
            proc.WaitForExit();
        }

        /// <summary>
        /// Quotes a value for a Windows command line so the child parses it back unchanged.
        /// Backslashes are counted and held back, because their meaning depends on what follows
        /// them; a null value becomes an empty quoted argument.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            var builder = new StringBuilder("\"");
            int backslashes = 0;

            foreach (char ch in value ?? string.Empty)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }

                // Backslashes before a quote are doubled and one more escapes the quote itself.
                // For example, a\"b gives "a\\\"b", which parses back to a\"b.
                if (ch == '"')
                {
                    builder.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    // Backslashes not followed by a quote are literal and are written as they
                    // were.
                    builder.Append('\\', backslashes);
                }

                builder.Append(ch);
                backslashes = 0;
            }

            // Trailing backslashes are doubled so they cannot escape the closing quote. For
            // example, C:\dir\ gives "C:\dir\\".
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }

        /// <summary>
        /// Both executables must exist in this assembly's folder before the fallback launch is
        /// attempted.
        /// </summary>
        private static bool IsSureLockInstalled()
        {
            var folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            var sureLock = folder + @"\SureLock.exe";
            var fullScreen = folder + @"\FullScreen.exe";

            return File.Exists(sureLock) && File.Exists(fullScreen);
        }
    }
}
