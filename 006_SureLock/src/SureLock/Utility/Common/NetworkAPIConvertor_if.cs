/*
 * Lazily turns the icon Windows associates with a file into a WPF image and caches it, so the file
 * is read only on the first successful call.
 */
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

public sealed class FileIconSource
{
    private string filePath;
    private ImageSource iconImage;

    public FileIconSource(string pathFile)
    {
        this.filePath = pathFile;
    }

    public string GetFilePath()
    {
        return filePath;
    }

    public ImageSource LoadIcon()
    {
        // While the file is missing, each call tries again and returns null; once an image exists
        // it is reused, even if the file later changes.
        if (this.iconImage == null && File.Exists(this.GetFilePath()))
        {
            using (var ico = Icon.ExtractAssociatedIcon(this.GetFilePath()))
            {
                this.iconImage = Imaging.CreateBitmapSourceFromHIcon(
                                    ico.Handle,
                                    Int32Rect.Empty,
                                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
        }

        return this.iconImage;
    }
}
