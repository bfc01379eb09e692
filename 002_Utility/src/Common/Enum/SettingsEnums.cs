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
        None,
        // in the order of System.Windows.Media.Stretch, which the home screen gives the wallpaper
        Fill,
        Uniform,
        UniformToFill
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
