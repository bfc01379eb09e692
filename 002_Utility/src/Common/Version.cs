namespace Utility.Common
{
    public static class Version
    {
        public static readonly string version = "2.40.0";
    }
}
