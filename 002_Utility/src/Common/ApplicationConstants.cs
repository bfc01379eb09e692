namespace Utility.Common
{
    public static class ApplicationConstants
    {
        public const string CheckInternetServer = "http://www.msftconnecttest.com/connecttest.txt";
        public static readonly string[] NtpServers = { "time.windows.com", "pool.ntp.org" };
    }
}
