using System.Collections.Generic;

/// <summary>
/// Texts of the licence messages, by resource key.
/// </summary>
public static class ResourceLoader
{
    private static readonly Dictionary<string, string> strings = new Dictionary<string, string>
    {
        { "KeyHeaderText", "License Key" },
        { "KeyCongrats", "Congratulations! SureLock is activated." },
        { "KeyErrorGeneric", "The license key is not valid (error code {0})." },
        { "KeyErrorInvalidOrExpired", "The license key is invalid or has expired." },
        { "LicenseStatusErrorHeader", "Activation Error" },
        { "FailureCallActivationError", "Could not reach the activation server. Please make sure device has internet connectivity." },
        { "CallDeactivationError", "Could not reach the deactivation server. Please make sure device has internet connectivity." },
        { "DeactStatusHeader", "Deactivation" },
        { "ApplicationName", "SureLock" },
        { "SingleAppMessage", "Single application mode is on: SureLock starts the only application of the home screen, and starts it again when it closes." },
        { "BrowserSettingMessage", "Single application mode needs exactly one application or website on the home screen." },
        { "DefaultProductName", "SureLock" },
        { "LicensedTo", "Licensed to: " },
    };

    public static string GetString(string key)
    {
        return strings[key];
    }
}
