using Utility.Enum;

namespace Utility.License
{
    /// <summary>
    /// What a licence key holds, and the result of its verification.
    /// </summary>
    public class KeyInfo
    {
        public int errorCode;

        public ShortDate expiryDate;

        public int productCode;

        public DeviceIDType type;

        public LicenseType license_Type;

        public byte salt;

        public string licensedTo;

        public int nDevices;

        public float security;

        public bool isValidKey;

        public bool isVerified;

        public bool isGracePeriodCheckRequireConnectivity;

        public override string ToString()
        {
            return "Error code: " + errorCode;
        }
    }
}
