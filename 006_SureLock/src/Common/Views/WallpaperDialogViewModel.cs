/*
 * View model for choosing a wallpaper image. It copies the model's wallpaper path into an editable
 * property, lets the user browse for a jpg or png, and on OK checks the file exists before writing
 * it to the model, refreshing the root model and raising the closing event. Panel and button sizes
 * are scaled from the primary screen size and recomputed whenever display settings change, a
 * subscription made in the constructor and removed only in CloseWindow. OKCommand and
 * CancelCommand report through the separate wallpaper-added event instead. OKCommand writes the
 * path without an existence check, and only when that event has a handler.
 */
#region References
using System;
using Utility.Model;
using SureLockWin8.Model;
using Utility.Logger;
using Utility.Common;
using System.Windows.Input;
using System.Windows;
using System.Reflection;
#endregion References

public sealed class WallpaperDialogViewModel : ViewModelBase, IViewModel
{
    public WallpaperDialogViewModel(RootModel ssModel)
    {
        this.rootModel = ssModel;
        this.Wallpaper = rootModel.ssModel.Wallpaper;
        SetViewSize();
        // SystemEvents is static and holds this handler until CloseWindow unsubscribes it.
        Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
    }

    private event EventHandler<EventArgs> ClosingEvent;

    private event EventHandler<EventArgs> WallpaperAddedEvent;

    public void AddClosed(EventHandler<EventArgs> handler)
    {
        ClosingEvent += handler;
    }

    public void RemoveClosed(EventHandler<EventArgs> handler)
    {
        ClosingEvent -= handler;
    }

    public void AddSaved(EventHandler<EventArgs> handler)
    {
        WallpaperAddedEvent += handler;
    }

    public void RemoveSaved(EventHandler<EventArgs> handler)
    {
        WallpaperAddedEvent -= handler;
    }

    private double _buttonWidth;

    private double _buttonHeight;

    private double _wrapPanelWidth;

    private double _viewHeight;
    void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
    {
        SetViewSize();
    }

    /// <summary>
    /// Scales sizes from a 1366x768 layout. On a 1366x768 landscape screen this gives ViewWidth
    /// 900, ViewHeight 220 and ButtonWidth 58. On a 768x1366 portrait screen it gives ViewWidth
    /// 600, ViewHeight 220 and ButtonWidth about 32.6, because the button always scales by width
    /// over 1366.
    /// </summary>
    private void SetViewSize()
    {
        double height = SystemParameters.PrimaryScreenHeight;
        double width = SystemParameters.PrimaryScreenWidth;
        if (AppHelpers.IsLandscapeScreen())
        {
            this.ViewWidth = width * 900 / 1366;
            this.ViewHeight = height * 220 / 768;
        }
        else
        {
            this.ViewWidth = width * 600 / 768;
            this.ViewHeight = height * 220 / 1366;
        }
        this.ButtonWidth = width * 58 / 1366; 
    }

    public string DialogHeading
    {
        get { return "Select Wallpaper"; }
    }

    /// <summary>
    /// Replaces the model and reloads the path from it; the Wallpaper setter raises its own change
    /// notification, and PreviewImage is notified as well.
    /// </summary>
    public void LoadModel(RootModel ssModel)
    {
        this.rootModel = ssModel; 
        this.Wallpaper = rootModel.ssModel.Wallpaper;
        NotifyWallpaperChanged();
    }

    public void NotifyWallpaperChanged()
    {
        OnPropertyChanged("PreviewImage");
    }
    public double ButtonWidth
    {
        get { return _buttonWidth; }
        set
        {
            _buttonWidth = value;
            OnPropertyChanged("ButtonWidth");
        }
    }
    public double ButtonHeight
    {
        get { return _buttonHeight; }
        set
        {
            _buttonHeight = value;
            OnPropertyChanged("ButtonHeight");
        }
    }

    public double ViewWidth
    {
        get { return _wrapPanelWidth; }
        set
        {
            _wrapPanelWidth = value;
            OnPropertyChanged("ViewWidth");
        }
    }
    public double ViewHeight
    {
        get { return _viewHeight; }
        set
        {
            _viewHeight = value;
            OnPropertyChanged("ViewHeight");
        }
    }

    private string wallpaper;

    public string Wallpaper
    {
        get { return wallpaper; }
        set
        {
            wallpaper = value;
            OnPropertyChanged("Wallpaper");
        }
    }

    #region WindowCommands

    private RelayCommand ok;
    public ICommand Ok
    {
        get
        {
            if (ok == null)
            {
                ok = new RelayCommand(o => 
                {
                    OkButton();
                });
            }
            return ok;
        }

    }
    private void OkButton()
    {
        // A null result means the wallpaper was applied and the window closed; any other string is
        // shown as the error text.
        string error = ApplyWallpaper();
        if (error != null)
        {
            MessageBox.Show(error, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    // Sets an existing image file as the wallpaper and closes (no WPF here); else gives the error to show.
    internal string ApplyWallpaper()
    {
        // Whitespace-only paths are rejected before the file check. Any existing file passes
        // whatever its type, since the jpg/png filter applies only in the browse dialog. A missing
        // path gets the second message, and so does a directory, because File.Exists returns false
        // for directories.
        if (string.IsNullOrWhiteSpace(Wallpaper))
        {
            return "No image selected";
        }
        if (System.IO.File.Exists(Wallpaper))
        {
            rootModel.ssModel.Wallpaper = Wallpaper;
            // Order matters: the path is written first, the root model is then refreshed, and
            // CloseWindow runs last.
            rootModel.Refresh();
            CloseWindow();
            return null;
        }
        return "Select a valid image file.";
    }

    private RelayCommand cancel;
    public ICommand Cancel
    {
        get
        {
            if (cancel == null)
            {
                cancel = new RelayCommand(o => CancelButton());
            }
            return cancel;
        }

    }

    private void CancelButton()
    {
        CloseWindow();
    }

    private RelayCommand okcommand;

    public ICommand OKCommand
    {
        get
        {
            if (okcommand == null)
            {
                okcommand = new RelayCommand(o => 
                {
                    OkButtonClose();
                });
            }
            return okcommand;
        }

    }
    private void OkButtonClose()
    {
        if (WallpaperAddedEvent != null)
        {
            // Unlike ApplyWallpaper, the path is not checked for being empty or for existing.
            this.rootModel.ssModel.Wallpaper = Wallpaper;
            this.WallpaperAddedEvent(this, null);
        }
    }

    private RelayCommand cancelcommand;
    public ICommand CancelCommand
    {
        get
        {
            if (cancelcommand == null)
            {
                cancelcommand = new RelayCommand(o => CancelButtonClose());
            }
            return cancelcommand;
        }

    }

    private void CancelButtonClose()
    {
        if (WallpaperAddedEvent != null)
        {
            this.WallpaperAddedEvent(this, null);
        }
    }

    private RelayCommand browseimage;

    public ICommand BrowseImage
    {
        get
        {
            if (browseimage == null)
            {
                browseimage = new RelayCommand(o => 
                {
                    BrowseImageButton();
                });
            }
            return browseimage;
        }

    }
    private void BrowseImageButton()
    {
        try
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            // Text before the bar is the label; after it, two patterns separated by a semicolon.
            dialog.Filter = "Wallpaper file| *.jpg;*.png";
            // The folder name is appended by plain string concatenation, so the constant must
            // supply its own leading separator.
            dialog.InitialDirectory = System.IO.Path.GetDirectoryName(
                    System.Reflection.Assembly.GetExecutingAssembly().Location) + StringConstants.WallpaperFolderName;
            // ShowDialog returns bool?, so both false and null count as cancel, and Wallpaper then
            // keeps its value.
            if (dialog.ShowDialog() == true)
            {
                this.Wallpaper = dialog.FileName;
            }
        }
        catch (Exception ex)
        {
            // Any failure, such as building the path or showing the dialog, is only logged and
            // leaves Wallpaper unchanged.
            Logger.LogException(ex);
        }
    }

    #endregion WindowCommands

    #region Methods
    /// <summary>
    /// Method that raises the closing event and stops listening for display changes
    /// </summary>
    private void CloseWindow()
    {
        if (this.ClosingEvent != null)
        {
            this.ClosingEvent(this, null);
        }
        // Unsubscribing runs even with no closing handler, and removing a handler that is not
        // subscribed has no further effect, so a second call changes nothing.
        Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
    }
    #endregion Methods

} 
