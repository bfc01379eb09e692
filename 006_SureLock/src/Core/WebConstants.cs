/// <summary>
/// Element names of the activation server's requests and replies (the ActivationCode name is also the registry value
/// that SureFox reads).
/// </summary>
public static class WebConstants
{
    public const string KeyProductActivation = "ProductActivation";
    public const string KeyRenewKey = "ActivationCode";
    public const string KeyOS = "OS";
    public const string KeyModel = "Model";
    public const string KeyMacWiFi = "MacWifi";
    public const string KeyMacBlueTooth = "MacBluetooth";
    public const string KeyAppID = "GUID";
    public const string KeyType = "Type";
    public const string KeyVersion = "Version";
    public const string KeyPlatform = "Platform";
    public const string KeyOwner = "Owner";
    public const string KeyLicense = "License";
    public const string KeyUsername = "Username";
    public const string KeyStatus = "Status";
    public const string KeyStatusHeader = "StatusHeader";
    public const string KeyStatusDescription = "StatusDescription";
    public const string KEY_STATUS_VALID_VALUE = "Valid";
    public const string KEY_STATUS_ERROR_VALUE = "Error";
}
