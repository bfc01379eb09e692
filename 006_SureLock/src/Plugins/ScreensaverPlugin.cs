/*
 * Backs a screensaver settings page with a view model whose checkbox properties read and write the
 * shared RootModel's ScreensaverSettingsModel directly, so the model is the only store for those
 * choices. List-view commands either toggle those properties or open one of two overlay editors,
 * one for the idle timeout and one for picking media. Opening an overlay disables the parent view,
 * and the overlay's callback collapses it and re-enables the parent. The enable and wallpaper
 * setters recompute enabled flags and background strings, while the summary properties build their
 * text from those flags on each read. The Done command checks that media exists before raising
 * Closed, and a small VersionInfo class reports the application's product version.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Utility.Common;
using SureLockWin8.Model;

public sealed class ScreensaverSettingsViewModel : ViewModelBase, IViewModel
{
    #region Fields
    /// <summary>
    /// Backing delegate for the Closed event. It is changed only by the compare-exchange loops in
    /// add and remove, and it is invoked by OnDone.
    /// </summary>
    private EventHandler<EventArgs> _Closed;
    private RelayCommand _ListView_EnableScreenSaverCommand;

    private bool _ScreensaverOptionsEnabled;
    private bool _UseSystemWallpaperEnabled;

    private string _ScreensaverOptionsBackground;
    private string _UseSystemWallpaperBackground;

    private RelayCommand _ListView_UseSystemWallpaperCommand;
    private RelayCommand _ListView_ScreensaverTimeoutCommand;
    private IdleTimeoutViewModel _TimeoutUserControlViewModel;
    private Visibility _TimeoutUserControlVisiblility = Visibility.Collapsed;

    private Visibility _SelectScreensaverVisiblility = Visibility.Collapsed;
    private ScreensaverMediaPage _selectScreensaverViewModel;
    private RelayCommand _ListView_SelectScreensaverCommand;

    /// <summary>
    /// Backing value for ParentEnabled. It starts true and is set false while the timeout or media
    /// overlay is shown.
    /// </summary>
    public bool parentEnabled = true;

    private RelayCommand _DoneCommand;
    private string _ScreensaverTimeoutSummary;

    private RelayCommand _ListView_ShufflePlaylistCommand;
    #endregion

    #region Constructor.

    /// <summary>
    /// The shared model is stored before Initialize runs, because every property that Initialize
    /// touches reads rootModel.
    /// </summary>
    public ScreensaverSettingsViewModel(RootModel rootModel)
    {
        this.rootModel = rootModel;

        Initialize();
    }

    #endregion

    #region Event

    public event EventHandler<EventArgs> Closed
    {
        // Builds a new combined delegate and publishes it with CompareExchange. If another thread
        // replaced _Closed in between, the returned value differs from previous and the loop
        // retries on the newer value, so no subscription is lost and no lock is needed.
        add
        {
            EventHandler<EventArgs> current, previous, combined;
            current = _Closed;
            do
            {
                previous = current;
                combined = (EventHandler<EventArgs>)Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref _Closed, combined, previous);
            }
            while ((object)current != previous);
        }
        // Mirrors add: the handler is removed from a snapshot, and the result is swapped in only
        // if _Closed still equals that snapshot, otherwise the loop retries.
        remove
        {
            EventHandler<EventArgs> current, previous, remaining;
            current = _Closed;
            do
            {
                previous = current;
                remaining = (EventHandler<EventArgs>)Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref _Closed, remaining, previous);
            }
            while ((object)current != previous);
        }
    }

    #endregion

    #region Initialize.

    /// <summary>
    /// Writes each model value back through its own property so the setters' side effects run. The
    /// enable setter sets both option flags and both backgrounds, then the wallpaper setter adjusts
    /// only the wallpaper row, and last the timeout summary text is built.
    /// </summary>
    private void Initialize()
    {
        EnableScreensaverCheckBoxState = rootModel.ssModel.ScreensaverSettingsModel.EnableScreenSaver;
        UseSystemWallpaperCheckBoxState = rootModel.ssModel.ScreensaverSettingsModel.UseSystemWallpaper;

        UpdateTimeoutSummary();
    }

    #endregion

    #region Enable Screensaver.

    public System.Windows.Input.ICommand ListView_EnableScreenSaver
    {
        get
        {
            // The command is created on first read and cached, so the view binds to the same
            // instance on every read.
            if (_ListView_EnableScreenSaverCommand == null)
            {
                _ListView_EnableScreenSaverCommand = 
                    new RelayCommand((p) => { ToggleEnableScreensaver(); });
            }
            return _ListView_EnableScreenSaverCommand;
        }
    }

    /// <summary>
    /// Goes through the property setter so that the model write, the option update and the
    /// notification all happen together.
    /// </summary>
    private void ToggleEnableScreensaver()
    {
        EnableScreensaverCheckBoxState = !EnableScreensaverCheckBoxState;
    }

    public bool EnableScreensaverCheckBoxState
    {
        get 
        {
            return rootModel.ssModel.ScreensaverSettingsModel.EnableScreenSaver;
        }
        set
        {
            // The model is written first, so UpdateScreensaverOptions and the summary getters read
            // the new value.
            rootModel.ssModel.ScreensaverSettingsModel.EnableScreenSaver = value;
            UpdateScreensaverOptions(value);
            OnPropertyChanged(StringTable.rq(-586911040));
        }
    }

    /// <summary>
    /// Sets both rows' enabled flags and backgrounds from the enable state. For example,
    /// enabled=true with the wallpaper off leaves both rows enabled with the first background. With
    /// enabled=false, both rows get the second background.
    /// </summary>
    private void UpdateScreensaverOptions(bool enabled)
    {
        // Screen saver options.
        bool optionsEnabled = enabled;
        UseSystemWallpaperEnabled = enabled;
        ScreensaverOptionsEnabled = optionsEnabled;

        // Configure selection.
        if (enabled)
        {
            ScreensaverOptionsBackground =
            UseSystemWallpaperBackground = StringTable.rq(-586875701);
            // When the wallpaper is already chosen, its row is turned back off and given the
            // disabled background, while the options row keeps the enabled one.
            if (UseSystemWallpaperCheckBoxState)
            {
                UseSystemWallpaperEnabled = !enabled;
                UseSystemWallpaperBackground = StringTable.rq(-586884457);
            }
        }
        else
        {
            ScreensaverOptionsBackground =
            UseSystemWallpaperBackground = StringTable.rq(-586884457);
        }
    }

    // Screensaver toggle configure summary.
    public string ScreensaverConfigureSummary
    {
        get
        {
            // Yields one of three strings: options on with the wallpaper, options on with media,
            // or options off. The same off string is used by the other summary getters.
            if (ScreensaverOptionsEnabled)
            {
                if (UseSystemWallpaperCheckBoxState)
                {
                    return StringTable.rq(-586910979);
                }
                return StringTable.rq(-586911441);
            }
            return StringTable.rq(-586911393);
        }
    }

    public string SystemWallpaper
    {
        get
        {
            if (ScreensaverOptionsEnabled)
            {
                return StringTable.rq(-586911365);
            }
            return StringTable.rq(-586911393);
        }
    }


    /// <summary>
    /// The summary getters compute their text from this flag and store nothing, so bound text
    /// refreshes only through the notifications this setter raises.
    /// </summary>
    public bool ScreensaverOptionsEnabled
    {
        get
        {
            return _ScreensaverOptionsEnabled;
        }
        set
        {
            _ScreensaverOptionsEnabled = value;

            // UI props.
            OnPropertyChanged(StringTable.rq(-586911322));
            OnPropertyChanged(StringTable.rq(-586911290));
            OnPropertyChanged(StringTable.rq(-586911260));
            OnPropertyChanged(StringTable.rq(-586911740));
            OnPropertyChanged(StringTable.rq(-586911698));
        }
    }

    public bool UseSystemWallpaperEnabled
    {
        get
        {
            return _UseSystemWallpaperEnabled;
        }
        set
        {
            _UseSystemWallpaperEnabled = value;
            OnPropertyChanged(StringTable.rq(-586911693));
        }
    }

    public string ScreensaverOptionsBackground
    {
        get
        {
            return _ScreensaverOptionsBackground;
        }
        set
        {
            _ScreensaverOptionsBackground = value;
            OnPropertyChanged(StringTable.rq(-586911661));
        }
    }

    // Use system wallpaper.
    public bool UseSystemWallpaperCheckBoxState
    {
        get 
        {
            return rootModel.ssModel.ScreensaverSettingsModel.UseSystemWallpaper;
        }
        set
        {
            // Stored only in the model. The getter reads it back from there, so the view and the
            // model cannot disagree.
            rootModel.ssModel.ScreensaverSettingsModel.UseSystemWallpaper = value;
            UpdateUseSystemWallpaper(value);

            // UI Toggle props.
            OnPropertyChanged(StringTable.rq(-586911602));
            OnPropertyChanged(StringTable.rq(-586911290));
            OnPropertyChanged(StringTable.rq(-586911698));
        }
    }
    public string UseSystemWallpaperBackground
    {
        get
        {
            return _UseSystemWallpaperBackground;
        }
        set
        {
            _UseSystemWallpaperBackground = value;
            OnPropertyChanged(StringTable.rq(-586911576));
        }
    }

    /// <summary>
    /// Does nothing while the screensaver is off, because UpdateScreensaverOptions already gave
    /// both rows the disabled look. Otherwise the row's enabled flag is the inverse of the choice:
    /// true disables the row with the disabled background, and false re-enables it.
    /// </summary>
    private void UpdateUseSystemWallpaper(bool useSystemWallpaper)
    {
        if (EnableScreensaverCheckBoxState)
        {
            if (useSystemWallpaper)
            {
                UseSystemWallpaperBackground = StringTable.rq(-586884457);

            }
            else
            {
                UseSystemWallpaperBackground = StringTable.rq(-586875701);
            }
            UseSystemWallpaperEnabled = !useSystemWallpaper;
        }
    }

    public System.Windows.Input.ICommand ListView_UseSystemWallpaper
    {
        get
        {
            if (_ListView_UseSystemWallpaperCommand == null)
            {
                _ListView_UseSystemWallpaperCommand =
                    new RelayCommand((p) => { ToggleUseSystemWallpaper(); });
            }
            return _ListView_UseSystemWallpaperCommand;
        }
    }

    private void ToggleUseSystemWallpaper()
    {
        UseSystemWallpaperCheckBoxState = !UseSystemWallpaperCheckBoxState;
    }

    #endregion

    #region Screensaver Timeout.

    public System.Windows.Input.ICommand ListView_ScreensaverTimeout
    {
        get
        {
            if (_ListView_ScreensaverTimeoutCommand == null)
            {
                _ListView_ScreensaverTimeoutCommand =
                    new RelayCommand((p) => { ShowTimeout(); });
            }
            return _ListView_ScreensaverTimeoutCommand;
        }
    }

    /// <summary>
    /// Each call builds a new editor over the same model, shows it, and disables the parent until
    /// OnTimeoutDone runs. The touch keyboard is launched for input.
    /// </summary>
    private void ShowTimeout()
    {
        IdleTimeoutViewModel timeoutViewModel = new IdleTimeoutViewModel(rootModel);
        TimeoutUserControlViewModel = timeoutViewModel;
        TimeoutUserControlVisiblility = Visibility.Visible;
        ParentEnabled = false;

        WindowManager.LaunchTouchKeyboard(rootModel);
    }

    public Visibility TimeoutUserControlVisiblility
    {
        get
        {
            return _TimeoutUserControlVisiblility;
        }
        set
        {
            _TimeoutUserControlVisiblility = value;
            OnPropertyChanged(StringTable.rq(-586911545));
        }
    }
    public IdleTimeoutViewModel TimeoutUserControlViewModel
    {
        get
        {
            return _TimeoutUserControlViewModel;
        }
        set
        {
            _TimeoutUserControlViewModel = value;
            // Registering here routes each assigned editor back to OnTimeoutDone. The value is
            // dereferenced, so it must not be null.
            _TimeoutUserControlViewModel.AddPropertyChanged(OnTimeoutDone);
            OnPropertyChanged(StringTable.rq(-586911517));
        }
    }

    #endregion

    #region Select Screensaver.

    public Visibility SelectScreensaverVisiblility 
    {
        get
        {
            return _SelectScreensaverVisiblility;
        }
        set
        {
            _SelectScreensaverVisiblility = value;
            OnPropertyChanged(StringTable.rq(-586909951));
        }
    }

    public ScreensaverMediaPage selectScreensaverViewModel 
    {
        get
        {
            return _selectScreensaverViewModel;
        }
        set
        {
            _selectScreensaverViewModel = value;
            // When the media page reports a change, the picker is hidden and the parent is
            // re-enabled.
            _selectScreensaverViewModel.AddChangedHandler((sender, e) =>
            {
                SelectScreensaverVisiblility = Visibility.Collapsed;
                ParentEnabled = true;
            });

            OnPropertyChanged(StringTable.rq(-586909892));
        }
    }

    /// <summary>
    /// Called through the handler registered in TimeoutUserControlViewModel's setter. It hides the
    /// editor, rebuilds the summary from the model's current timeout, and restores the parent.
    /// </summary>
    private void OnTimeoutDone(object sender, EventArgs e)
    {
        TimeoutUserControlVisiblility = Visibility.Collapsed;
        UpdateTimeoutSummary();
        ParentEnabled = true;
    }

    // Set summary.
    private void UpdateTimeoutSummary()
    {
        // The stored ScreensaverTimeout is formatted with AppHelpers.FormatDuration and placed
        // into a format string from the table.
        string time = AppHelpers.FormatDuration(rootModel.ssModel.ScreensaverSettingsModel.ScreensaverTimeout);
        ScreensaverTimeoutSummary = string.Format(StringTable.rq(-586911088), time);
    }

    public System.Windows.Input.ICommand ListView_SelectScreensaver
    {
        get
        {
            if (_ListView_SelectScreensaverCommand == null)
            {
                _ListView_SelectScreensaverCommand =
                    new RelayCommand((p) => { ShowSelectScreensaver(); });
            }
            return _ListView_SelectScreensaverCommand;
        }
    }

    private void ShowSelectScreensaver()
    {
        ScreensaverMediaPage mediaPage = new ScreensaverMediaPage(rootModel);
        selectScreensaverViewModel = mediaPage;
        SelectScreensaverVisiblility = Visibility.Visible;

        // UI.
        ParentEnabled = false;
    }

    /// <summary>
    /// False while an overlay is shown, and set back to true by each overlay's completion handler.
    /// </summary>
    public bool ParentEnabled
    {
        get
        {
            return parentEnabled;
        }
        set
        {
            parentEnabled = value;
            OnPropertyChanged(StringTable.rq(-586895978));
        }
    }
    #endregion

    #region Portal Commands.

    public System.Windows.Input.ICommand Done
    {
        get
        {
            if (_DoneCommand == null)
            {
                _DoneCommand = new RelayCommand((p) => { OnDone(); });
            }
            return _DoneCommand;
        }
    }

    /// <summary>
    /// Blocks closing when the screensaver is enabled, the wallpaper is not used and the media list
    /// is empty. For example, enabled with the wallpaper off and Count 0 shows a toast and returns,
    /// while Count 1 or the wallpaper on lets Closed fire.
    /// </summary>
    private void OnDone()
    {
        int mediaCount = rootModel.ssModel.ScreensaverSettingsModel.ScreensaverMedia.screensaverMediaModel.Count;
        if (ScreensaverOptionsEnabled)
        {
            if (!UseSystemWallpaperCheckBoxState && mediaCount == 0)
            {
                Toast.ShowToast("Please add media.");
                return;
            }
        }
        // Closed is raised with null event arguments, so handlers must not rely on e.
        if (_Closed != null)
            _Closed(this, null);
    }

    #endregion

    #region Summary proprties.
    /// <summary>
    /// The stored text is returned only while options are enabled. Otherwise the shared off string
    /// is returned, even though the setter still keeps the latest value.
    /// </summary>
    public string ScreensaverTimeoutSummary
    {
        get
        {
            if (ScreensaverOptionsEnabled)
            {
                return _ScreensaverTimeoutSummary;
            }
            return StringTable.rq(-586911393);
        }
        set
        {
            _ScreensaverTimeoutSummary = value;
            OnPropertyChanged(StringTable.rq(-586911260));
        }
    }
    #endregion

    #region ShufflePlaylist

    /// <summary>
    /// In wallpaper mode this returns the same string as ScreensaverConfigureSummary's wallpaper
    /// case, and in media mode it returns its own string.
    /// </summary>
    public string ShufflePlaylistSummary
    {
        get
        {
            if (ScreensaverOptionsEnabled)
            {
                return UseSystemWallpaperCheckBoxState ? 
                    StringTable.rq(-586910979) : StringTable.rq(-586909837);
            }
            return StringTable.rq(-586911393);
        }
    }

    public bool shufflePlaylistCheckBoxState
    {
        get
        {
            // The shuffle choice lives in the model's PlayRandomMedia, and this setter raises a
            // single notification.
            return rootModel.ssModel.ScreensaverSettingsModel.PlayRandomMedia;
        }
        set
        {
            rootModel.ssModel.ScreensaverSettingsModel.PlayRandomMedia = value;
            OnPropertyChanged(StringTable.rq(-586909787));
        }
    }

    public System.Windows.Input.ICommand ListView_ShufflePlaylist
    {
        get
        {
            if (_ListView_ShufflePlaylistCommand == null)
            {
                _ListView_ShufflePlaylistCommand =
                    new RelayCommand((p) => { ToggleShufflePlaylist(); });
            }
            return _ListView_ShufflePlaylistCommand;
        }
    }
    private void ToggleShufflePlaylist()
    {
        shufflePlaylistCheckBoxState = !shufflePlaylistCheckBoxState;
    }
    #endregion
}

public sealed class VersionInfo
{
    /// <summary>
    /// Returns Windows Forms' Application.ProductVersion for the running application, which makes
    /// this type depend on System.Windows.Forms.
    /// </summary>
    public static string GetProductVersion()
    {
        return System.Windows.Forms.Application.ProductVersion;
    }
}
