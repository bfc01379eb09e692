using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility.Common;

/// <summary>
/// ViewModel class for the wallpaper dialog
/// </summary>
public sealed class WallpaperDialogViewModel2 : ViewModelBase, IViewModel
{
    /// <summary>
    /// Closed event handlers
    /// </summary>
    private EventHandler<EventArgs> closed;

    /// <summary>
    /// Wallpaper changed event handlers
    /// </summary>
    private EventHandler<EventArgs> wallpaperChanged;

    /// <summary>
    /// View width
    /// </summary>
    private double viewWidth;

    /// <summary>
    /// Button width
    /// </summary>
    private double buttonWidth;

    /// <summary>
    /// View height
    /// </summary>
    private double viewHeight;

    /// <summary>
    /// Wallpaper path or address
    /// </summary>
    private string wallpaper;

    /// <summary>
    /// OK Command
    /// </summary>
    private RelayCommand okCommand;

    /// <summary>
    /// Cancel Command
    /// </summary>
    private RelayCommand cancelCommand;

    /// <summary>
    /// Browse image Command
    /// </summary>
    private RelayCommand browseImageCommand;

    /// <summary>
    /// Initializes a new instance of the WallpaperDialogViewModel2 class.
    /// </summary>
    /// <param name="model">Data Model Instance</param>
    public WallpaperDialogViewModel2(RootModel model)
    {
        // The constructor reads the current wallpaper and sizes the view for the present screen.
        this.rootModel = model;
        this.Wallpaper = this.rootModel.ssModel.CustomView;
        this.UpdateDimensions();
        // SystemEvents is static and keeps this instance reachable until Close removes the
        // handler. Close runs on both the OK and the Cancel paths.
        SystemEvents.DisplaySettingsChanged += this.DisplaySettingsChanged;
    }

    /// <summary>
    /// Adds a closed event handler
    /// </summary>
    public void AddClosed(EventHandler<EventArgs> handler)
    {
        this.closed += handler;
    }

    /// <summary>
    /// Removes a closed event handler
    /// </summary>
    public void RemoveClosed(EventHandler<EventArgs> handler)
    {
        this.closed -= handler;
    }

    /// <summary>
    /// Adds a wallpaper changed event handler
    /// </summary>
    public void AddWallpaperChanged(EventHandler<EventArgs> handler)
    {
        this.wallpaperChanged += handler;
    }

    /// <summary>
    /// Removes a wallpaper changed event handler
    /// </summary>
    public void RemoveWallpaperChanged(EventHandler<EventArgs> handler)
    {
        this.wallpaperChanged -= handler;
    }

    /// <summary>
    /// Gets the dialog heading
    /// </summary>
    public string DialogHeading
    {
        get
        {
            return StringTable.rq(-586894114);
        }
    }

    /// <summary>
    /// Gets or sets the view width
    /// </summary>
    public double ViewWidth
    {
        get
        {
            return this.viewWidth;
        }

        set
        {
            this.viewWidth = value;
            this.OnPropertyChanged(StringTable.rq(-586898819));
        }
    }

    /// <summary>
    /// Gets or sets the button width
    /// </summary>
    public double ButtonWidth
    {
        get
        {
            return this.buttonWidth;
        }

        set
        {
            this.buttonWidth = value;
            this.OnPropertyChanged(StringTable.rq(-586898434));
        }
    }

    /// <summary>
    /// Gets or sets the view height
    /// </summary>
    public double ViewHeight
    {
        get
        {
            return this.viewHeight;
        }

        set
        {
            this.viewHeight = value;
            this.OnPropertyChanged(StringTable.rq(-586898803));
        }
    }

    /// <summary>
    /// Gets or sets the wallpaper
    /// </summary>
    public string Wallpaper
    {
        get
        {
            return this.wallpaper;
        }

        set
        {
            this.wallpaper = value;
            this.OnPropertyChanged(StringTable.rq(-586885330));
        }
    }

    /// <summary>
    /// Gets OK command
    /// </summary>
    public ICommand Ok
    {
        get
        {
            if (null == this.okCommand)
            {
                this.okCommand = new RelayCommand(this.OkCommandExecute);
            }

            return this.okCommand;
        }
    }

    /// <summary>
    /// Gets Cancel command
    /// </summary>
    public ICommand Cancel
    {
        get
        {
            if (null == this.cancelCommand)
            {
                this.cancelCommand = new RelayCommand((object obj) =>
                {
                    this.CancelCommandExecute();
                });
            }

            return this.cancelCommand;
        }
    }

    /// <summary>
    /// Gets Browse image command
    /// </summary>
    public ICommand BrowseImage
    {
        get
        {
            if (null == this.browseImageCommand)
            {
                this.browseImageCommand = new RelayCommand(this.BrowseImageCommandExecute);
            }

            return this.browseImageCommand;
        }
    }

    /// <summary>
    /// Reload the values from the model
    /// </summary>
    public void Reload(RootModel model)
    {
        // Reload swaps the model and rereads the wallpaper but leaves the dimensions as they are.
        // They change only on a display settings change.
        this.rootModel = model;
        this.Wallpaper = this.rootModel.ssModel.CustomView;
        this.NotifyLayoutChanged();
    }

    /// <summary>
    /// Notify the layout change
    /// </summary>
    public void NotifyLayoutChanged()
    {
        this.OnPropertyChanged(StringTable.rq(-586894105));
    }

    /// <summary>
    /// Display settings changed event handler
    /// </summary>
    private void DisplaySettingsChanged(object sender, EventArgs e)
    {
        this.UpdateDimensions();
    }

    /// <summary>
    /// Calculate the sizes from the screen size
    /// </summary>
    private void UpdateDimensions()
    {
        double screenHeight = SystemParameters.PrimaryScreenHeight;
        double screenWidth = SystemParameters.PrimaryScreenWidth;

        // The sizes scale from a 1366x768 reference. On a 1920x1080 landscape screen, width is
        // 1920*900/1366 ≈ 1265 and height is 1080*220/768 ≈ 309.4.
        if (AppHelpers.IsLandscapeScreen())
        {
            this.ViewWidth = screenWidth * 900d / 1366d;
            this.ViewHeight = screenHeight * 220d / 768d;
        }
        else
        {
            // In portrait the width reference is 768 and the height reference is 1366. A 768x1366
            // screen gives 600 by 220.
            this.ViewWidth = screenWidth * 600d / 768d;
            this.ViewHeight = screenHeight * 220d / 1366d;
        }

        // Button width always scales against 1366, whatever the orientation. A 768-wide portrait
        // screen gives 768*58/1366 ≈ 32.6.
        this.ButtonWidth = screenWidth * 58d / 1366d;
    }

    /// <summary>
    /// Validate and apply the wallpaper
    /// </summary>
    private void ApplyWallpaper()
    {
        // An empty or whitespace-only entry clears the custom view by storing string.Empty, then
        // refreshes and closes. It shows no error.
        if (string.IsNullOrWhiteSpace(this.Wallpaper))
        {
            this.rootModel.ssModel.CustomView = string.Empty;
            this.rootModel.Refresh();
            this.Close();
            return;
        }

        // The value is accepted if it is an existing file path or a well-formed absolute URI. The
        // URI is not fetched here, and a relative path to a missing file is rejected.
        if (File.Exists(this.Wallpaper) || Uri.IsWellFormedUriString(this.Wallpaper, UriKind.Absolute))
        {
            this.rootModel.ssModel.CustomView = this.Wallpaper;
            this.rootModel.Refresh();
            this.Close();
            return;
        }

        // On rejection the dialog stays open and the model keeps its previous value.
        MessageBox.Show(StringTable.rq(-586894096), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
    }

    /// <summary>
    /// Raise the closed event and stop listening to display changes
    /// </summary>
    private void Close()
    {
        // Listeners are notified before the display handler is removed, so a display change during
        // their run can still resize the view.
        if (null != this.closed)
        {
            this.closed(this, null);
        }

        SystemEvents.DisplaySettingsChanged -= this.DisplaySettingsChanged;
    }

    /// <summary>
    /// Cancel Command Execute
    /// </summary>
    private void CancelCommandExecute()
    {
        // Cancel writes nothing to the model, and any path typed or browsed is discarded.
        this.Close();
    }

    /// <summary>
    /// Let the user pick an image file
    /// </summary>
    private void BrowseForImage()
    {
        // Errors from the file dialog are logged and swallowed, and Wallpaper keeps its previous
        // value.
        try
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = StringTable.rq(-586892501);
            // The suffix is joined by plain concatenation with no separator added, so it must
            // carry its own leading separator.
            dialog.InitialDirectory = string.Concat(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), StringTable.rq(-586892457));

            // ShowDialog returns bool?. Null or false means the user cancelled, and then Wallpaper
            // is not changed.
            if (dialog.ShowDialog() == true)
            {
                this.Wallpaper = dialog.FileName;
            }
        }
        catch (Exception ex)
        {
            Utility.Logger.Logger.LogException(ex);
        }
    }

    /// <summary>
    /// OK Command Execute
    /// </summary>
    private void OkCommandExecute(object obj)
    {
        this.ApplyWallpaper();
    }

    /// <summary>
    /// Browse image Command Execute
    /// </summary>
    private void BrowseImageCommandExecute(object obj)
    {
        this.BrowseForImage();
    }
}
