using System;
using System.Text;
using Utility.Common;
using Utility.Logger;

/// <summary>
/// The passcode reset of the admin password: the device shows a code (GetCode), the administrator gets its passcode from
/// "SureLockAPI GetPasscode &lt;code&gt;" (PasscodeVerbs.GetPasscode), and the device takes the passcode back
/// (CodeOfPasscode; PasscodeVerbs.ResetPassword does the same).
/// </summary>
public sealed class PasscodeHelper
{
    private const string CodeCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    private static string code;

    /// <summary>
    /// The code the device shows: drawn once and kept until a reset uses it (CodeUsed).
    /// </summary>
    public static string GetCode(int length)
    {
        if (code == null || code.Length != length)
        {
            var random = new Random();
            var text = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                text.Append(CodeCharacters[random.Next(CodeCharacters.Length)]);
            }
            code = text.ToString();
        }
        return code;
    }

    /// <summary>
    /// The first three characters of the code that the passcode was given for; null when it is no passcode of PasscodeVerbs.GetPasscode.
    /// </summary>
    public string CodeOfPasscode(string passcode)
    {
        try
        {
            string decoded = MD5.DecryptString(passcode.Trim(), SureLockConstants.PASSCODE_KEY);
            return decoded.Length >= 3 ? decoded.Substring(0, 3) : null;
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
            return null;
        }
    }

    /// <summary>
    /// A reset used the code: logs it, and the next reset shows a new code.
    /// </summary>
    public static void CodeUsed(string message)
    {
        Logger.LogMessage(message);
        code = null;
    }
}
