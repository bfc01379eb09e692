/*
 * Backs a single-field settings popup whose meaning comes from the ViewType passed in. The
 * constructor copies the matching value from rootModel into CustomInputText: icon size, browser
 * user agent, loading message, or minimum or maximum volume. OK validates the edited text and
 * writes it back. A failed check shows an error box and leaves the popup open; a valid value sets
 * Close, after which HandleOK saves the whole model to file and Done raises Closed and hides the
 * touch keyboard. Cancel goes straight to Done without saving.
 */
using System;

#region Classes

public sealed class SettingsDialogViewModel : ViewModelBase, IViewModel
{
    #region Constructor

    #region Constructor

    /// <summary>
    /// ViewType must be assigned before SetViewWidth, because SetViewWidth reads it to pick the
    /// loading-message width. The DisplaySettingsChanged handler recomputes the width whenever
    /// display settings change.
    /// </summary>
    public SettingsDialogViewModel(SureLockWin8.Model.RootModel sureLockSettings, string title, Utility.Enum.ViewType viewType)
    {
        rootModel = sureLockSettings;
        DialogTitle = title;
        ViewType = viewType;
        SetViewWidth();
        Microsoft.Win32.SystemEvents.DisplaySettingsChanged += (senderObj, e) => { SetViewWidth(); };

        switch (ViewType)
        {
            case Utility.Enum.ViewType.IconSize:
                this.CustomInputText = rootModel.ssModel.IconSize.ToString();
                break;
            case Utility.Enum.ViewType.UserAgent:
                this.CustomInputText = rootModel.browserSettings.BrowserAgent;
                break;
            case Utility.Enum.ViewType.LoadingMessage:
                this.CustomInputText = rootModel.ssModel.LoadingMessage;
                break;

            case Utility.Enum.ViewType.MinVolume:
                this.CustomInputText = rootModel.ssModel.VolumeSettingsModel.MinVolumeLevel.ToString();
                break;

            case Utility.Enum.ViewType.MaxVolume:
                this.CustomInputText = rootModel.ssModel.VolumeSettingsModel.MaxVolumeLevel.ToString();
                break;

            // Other view types leave CustomInputText null, and HandleOK's switch does nothing for
            // them.
            default:
                break;
        }
    }

    #endregion Constructor

    #endregion Constructor

    #region Variables

    private bool _isClosed = false;
    private Utility.Enum.ViewType _viewType;
    private double _viewWidth;
    private string _textboxCustomInput;
    private Utility.Common.RelayCommand _ok;
    private Utility.Common.RelayCommand _cancel;
    private string _title;

    #endregion Variables

    #region Events

    public event EventHandler<EventArgs> Closed;

    #endregion Events

    #region Properties

    /// <summary>
    /// HandleOK's valid-input branches set this, and HandleOK reads it after the switch to decide
    /// whether to save and close; it raises no change notification.
    /// </summary>
    public bool Close
    {
        get
        {
            return _isClosed;
        }
        set
        {
            _isClosed = value;
        }
    }

    /// <summary>
    /// property for View Type.
    /// </summary>
    private Utility.Enum.ViewType ViewType
    {
        get
        {
            return _viewType;
        }
        set
        {
            _viewType = value;
        }
    }

    /// <summary>
    /// True for the icon size and both volume views, the three whose text HandleOK parses as an
    /// integer.
    /// </summary>
    public bool NumericTextbox
    {
        get
        {
            if (ViewType == Utility.Enum.ViewType.IconSize || ViewType == Utility.Enum.ViewType.MinVolume || ViewType == Utility.Enum.ViewType.MaxVolume)
            {
                return true;
            }
            return false;
        }
    }

    public double ViewWidth
    {
        get
        {
            return _viewWidth;
        }
        set
        {
            _viewWidth = value;
            OnPropertyChanged("ViewWidth");
        }
    }

    public string CustomInputText
    {
        get
        {
            return _textboxCustomInput;
        }
        set
        {
            _textboxCustomInput = value;
            OnPropertyChanged("CustomInputText");
        }
    }

    #region Commands

    public System.Windows.Input.ICommand OK
    {
        get
        {
            if (_ok == null)
            {
                _ok = new Utility.Common.RelayCommand(e => okPressed(e));
            }
            return _ok;
        }
    }

    public System.Windows.Input.ICommand Cancel
    {
        get
        {
            if (_cancel == null)
            {
                _cancel = new Utility.Common.RelayCommand(e => cancelPressed(e));
            }
            return _cancel;
        }
    }

    /// <summary>
    /// Set only in the constructor and raises no change notification.
    /// </summary>
    public string DialogTitle
    {
        get
        {
            return _title;
        }
        set
        {
            _title = value;
        }
    }

    #endregion Commands

    #endregion Properties

    #region Methods

    #region Private

    private void HandleOK()
    {
        try
        {
            switch (ViewType)
            {
                case Utility.Enum.ViewType.IconSize:
                    // Convert.ToInt32 rounds rather than truncates; on a 1366-wide screen, 1366 ×
                    // 0.8 = 1092.8 gives a limit of 1093.
                    int maxLimit = Convert.ToInt32(System.Windows.SystemParameters.PrimaryScreenWidth * .8);
                    if (!SetIconSize(maxLimit))
                    {
                        System.Windows.MessageBox.Show(string.Format("Icon size should be number between 12 and {0}.", maxLimit),
                            "Surelock - error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                    break;

                case Utility.Enum.ViewType.UserAgent:
                    if (!string.IsNullOrWhiteSpace(CustomInputText))
                    {
                        rootModel.browserSettings.BrowserAgent = CustomInputText;
                        Close = true;  // close popup
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Browser user agent can not be null or empty.",
                            "Surelock - error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                    break;

                case Utility.Enum.ViewType.LoadingMessage:
                    if (!string.IsNullOrWhiteSpace(CustomInputText))
                    {
                        rootModel.ssModel.LoadingMessage = CustomInputText;
                        Close = true;  // close popup
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Surelock loading message can not be null or empty.",
                            "Surelock - error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                    break;

                case Utility.Enum.ViewType.MinVolume:
                case Utility.Enum.ViewType.MaxVolume:
                    // Both volume views share this branch. The text must parse and pass
                    // Utility.Utils.IsValidRange, and it is then checked against the other bound
                    // currently stored in the model.
                    Int32 volume = -1;
                    var isVolInt = Int32.TryParse(CustomInputText, out volume);
                    var minValue = rootModel.ssModel.VolumeSettingsModel.MinVolumeLevel;
                    var maxValue = rootModel.ssModel.VolumeSettingsModel.MaxVolumeLevel;

                    if (isVolInt && Utility.Utils.IsValidRange(volume))
                    {
                        // With min 20 and max 80, entering 90 as the minimum fails volume <=
                        // maxValue, shows the error and keeps the popup open; 60 is stored and
                        // closes it.
                        if (ViewType == Utility.Enum.ViewType.MinVolume)
                        {
                            if (volume <= maxValue)
                            {
                                rootModel.ssModel.VolumeSettingsModel.MinVolumeLevel = volume;
                                Close = true;  // close popup
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Surelock minimum volume should be less than or equal to Surelock maximum volume.",
                                    "Surelock - error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            }
                        }
                        else
                        {
                            if (volume >= minValue)
                            {
                                rootModel.ssModel.VolumeSettingsModel.MaxVolumeLevel = volume;
                                Close = true;  // close popup
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Surelock maximum volume should be greater than or equal to Surelock minimum volume.",
                                    "Surelock - error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            }
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Surelock volume should be number between 0 and 100.",
                            "Surelock - error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                    break;

                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            Utility.Logger.Logger.LogException(ex);
        }

        // Saving happens here rather than in each branch, so every valid view type is persisted
        // the same way before Closed is raised.
        if (Close)
        {
            AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
            Done();
        }
    }

    // Sets an icon size of 12 to maxLimit (no WPF here); false when the text is no such number.
    internal bool SetIconSize(int maxLimit)
    {
        Int32 iconValue = -1;
        var isInt = Int32.TryParse(CustomInputText, out iconValue);
        if (isInt && iconValue >= 12 && iconValue <= maxLimit)
        {
            rootModel.ssModel.IconSize = iconValue;
            // Passing rootModel by ref allows the loader to replace the reference held in this
            // field, not only change its contents.
            SettingsLoader.PropagateIconSettings(ref rootModel);
            Close = true;  // close popup
            return true;
        }
        return false;
    }

    private void cancelPressed(object obj)
    {
        HandleCancel();
    }

    private void HandleCancel()
    {
        Done();
    }

    /// <summary>
    /// Shared by OK and Cancel: listeners get Closed with null args, then the touch keyboard is
    /// hidden.
    /// </summary>
    private void Done()
    {
        if (Closed != null)
            Closed(this, null);
        WindowManager.HideTouchKeyboard();
    }
    #endregion Private

    #region Commands Executions

    private void okPressed(object obj)
    {
        HandleOK();
    }

    #endregion Commands Executions

    /// <summary>
    /// Defaults to 410 for every view type; only the loading-message view scales with the screen.
    /// Landscape gives 900 at width 1366 and 1920 × 900 / 1366 ≈ 1265 at width 1920, while portrait
    /// gives 600 at width 768.
    /// </summary>
    private void SetViewWidth()
    {
        var screenHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
        var screenWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
        ViewWidth = 410;
        if (ViewType == Utility.Enum.ViewType.LoadingMessage)
        {
            if (AppHelpers.IsLandscapeScreen())
            {
                ViewWidth = screenWidth * 900 / 1366;
            }
            else
            {
                ViewWidth = screenWidth * 600 / 768;
            }
        }

    }
    #endregion Methods
}

#endregion Classes
