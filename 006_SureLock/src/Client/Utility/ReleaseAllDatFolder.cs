/*
 * Writes a batch script next to the running assembly and starts the command processor with it. The
 * script's content is built from the current user's domain and name and from a hash of a file in
 * the same directory. A second method starts the command processor with a delete command, waits
 * for it to finish, then removes the script. Both methods build the script path the same way, so
 * the cleanup targets the file the export wrote. Exceptions are logged and not rethrown.
 */
using System;

public sealed class ScriptLauncher
{
    /// <summary>
    /// Writes a batch script built from the current user's signature and runs it through the command processor
    /// </summary>
    public static void ExportAndLaunch()
    {
        try
        {
            // Both paths are built from the directory of the executing assembly, so they follow
            // the install location.
            var exePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string executablePath = string.Format(SureLockConstants.STRING_FORMAT_PATH_WITH_TWO_STRING, exePath, SureLockConstants.STRING_RELEASEALL_EXECUTABLE_DIRECTORY);
            string releaseallPath = string.Format(SureLockConstants.STRING_FORMAT_PATH_WITH_TWO_STRING, exePath, SureLockConstants.STRING_RELEASEALL_FILE_NAME);
            // If the file is missing, nothing is written or started; only a message is logged.
            if (System.IO.File.Exists(releaseallPath))
            {
                string signature = GetSignature(releaseallPath);

                // WriteAllText replaces any script left from an earlier run.
                System.IO.File.WriteAllText(executablePath, signature);
                string executableArguments = string.Format(SureLockConstants.FORMAT_TWO_STRING, executablePath, SureLockConstants.STRING_FOR_GENERATING_CLOUDID);
                // The started process is not awaited, so this method can return while the script
                // is still running.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = SureLockConstants.STRING_CMD_PATH, // Executable Path
                    Arguments = executableArguments, CreateNoWindow = true, UseShellExecute = false });
            }
            else
            {
                Utility.Logger.Logger.LogMessage("Releaseall.exe not found");
            }
        }
        catch (Exception exception)
        {
            Utility.Logger.Logger.LogException(exception);
        }
    }

    private static string GetSignature(string releaseallPath)
    {
        string signature = string.Format(SureLockConstants.STRING_CALLER_SIGNATURE_CHECK_FORMAT, Environment.UserDomainName, Environment.UserName);
        string hashAlgorithm = SureLockConstants.STRING_HASH_ALGORITHM;
        // Content is appended in a fixed order: the opening constant, echo line, variable,
        // signature check, hash line, then the closing constant.
        System.Text.StringBuilder executableContent = new System.Text.StringBuilder(SureLockConstants.STRING_ENABLE_DELAYED_EXPANSION);
        executableContent.Append(SureLockConstants.STRING_ECHO_OFF);
        executableContent.Append(string.Format(SureLockConstants.FORMAT_SETTING_VARIABLE, signature));
        executableContent.Append(string.Format(SureLockConstants.STRING_CHECK_SIGNATURE_FORMAT, signature));
        // Dashes are stripped from BitConverter's hex output, so bytes {0xAB, 0x0C} give "AB0C".
        // If Create returns null for the name, this line throws and the caller's catch logs it.
        string hash = BitConverter.ToString(System.Security.Cryptography.HashAlgorithm.Create(hashAlgorithm).ComputeHash(System.IO.File.ReadAllBytes(releaseallPath))).Replace("-", string.Empty);
        executableContent.Append(string.Format(SureLockConstants.STRING_RELEASE_ALL_PATH_FORMAT, releaseallPath, hashAlgorithm, hash));
        executableContent.Append(SureLockConstants.STRING_ROD_CMD);
        return executableContent.ToString();
    }

    /// <summary>
    /// Runs the command processor and then removes the generated batch script
    /// </summary>
    public static void RunAndCleanup()
    {
        try
        {
            var exePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string executablePath = string.Format(SureLockConstants.STRING_FORMAT_PATH_WITH_TWO_STRING, exePath, SureLockConstants.STRING_RELEASEALL_EXECUTABLE_DIRECTORY);

            string executableArguments = string.Format(SureLockConstants.STRING_DELETE_COMMAND_TO_DELETE_RELEASEALLDIR, SureLockConstants.STRING_FOR_GENERATING_CLOUDID);
            // WaitForExit makes the script deletion happen only after the command processor has
            // exited.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = SureLockConstants.STRING_CMD_PATH, // Executable Path
                Arguments = executableArguments, CreateNoWindow = true, UseShellExecute = false }).WaitForExit();

            // The existence check lets this run without a prior export.
            if (System.IO.File.Exists(executablePath)) // Delete batch file
            {
                System.IO.File.Delete(executablePath);
            }
        }
        catch (Exception exception)
        {
            Utility.Logger.Logger.LogException(exception);
        }
    }
}
