using System;
using Utility.Common;

/// <summary>
/// Constants of the website editor (WebsiteEditorViewModel).
/// </summary>
public static class MyConstants
{
    // website passwords are kept encrypted like the application passwords
    public const string File_Encryption_Key = ApplicationConstants.MINIMIZE_PasswordKey;

    // where the file dialog for a local page opens: SureLock's folder
    public static readonly string SURELOCK_FOLDER_PATH = AppDomain.CurrentDomain.BaseDirectory;
}
