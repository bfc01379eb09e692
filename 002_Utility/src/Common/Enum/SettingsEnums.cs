namespace Utility.Enum
{
    public enum TouchKeyboardType
    {
        None,
        Default,
        OSK
    }

    public enum WallpaperSize
    {
        None
    }

    public enum IconType
    {
        None,
        Default,
        Custom
    }

    public enum ExportType
    {
        Local,
        SureLock_Server
    }
}
