/*
 * Backs the keyboard filtering settings screen. A checkbox state loaded from
 * rootModel.keyboardFiltering decides whether the configure button is enabled and which colors it
 * shows. Two child view models, one for key filters and one for keyboard shortcuts, are shown in
 * panels that collapse again when the child raises Completed or Finished. In this class the model
 * is saved to file, and filters are sent to the driver, only in SaveKeyboardSettings. That method
 * runs from the Done command; it writes the checkbox back, pushes or clears the filters, sets the
 * lock-workstation switch, restores the caller's window title and raises SettingsChanged.
 */
using System;
using System.Linq;
using System.Windows;

#region Clases

public sealed class KeyboardSettingsViewModel : ViewModelBase, IViewModel
{
    #region Constructors

    /// <summary>
    /// Leaves rootModel, window and both child view models unset; most other members read rootModel
    /// or keyboardConfigurationViewModel, so they need one of the other constructors.
    /// </summary>
    public KeyboardSettingsViewModel()
    {
    }

    /// <summary>
    /// Does the same setup as the two-argument constructor but without a window, so no title is
    /// changed and the panels opened later get a null window.
    /// </summary>
    public KeyboardSettingsViewModel(SureLockWin8.Model.RootModel _settings)
    {
        Utility.Logger.Logger.LogMessage("Keyboard Filtering View - Open");

        this.rootModel = _settings;

        // radio button status
        CheckBoxState = rootModel.keyboardFiltering.enableKeyboardFiltering;
        // setting radiobutton behavior
        SetRadioButtons(CheckBoxState);
        // Runs after the checkbox is loaded from the model, and touches the driver only when
        // Utility.Utils reports the keyboard driver as not installed.
        CheckKeyboardFilterStatus();

        // creating the View model for configure keyboard
        var tempKeyboard = new KeyboardFilteringViewModel(rootModel);
        // The startup filter view model is built without the window and has
        // RestoreHiddenCombinations called on it. Assigning it through the property hooks its
        // Completed event to HideConfigurationViews.
        tempKeyboard.RestoreHiddenCombinations();
        keyboardConfigurationViewModel = tempKeyboard;

        Utility.Logger.Logger.LogMessage("Keyboard Filtering View - loaded");
    }

    public KeyboardSettingsViewModel(SureLockWin8.Model.RootModel _settings,
        MainMenuViewModel window)
    {
        Utility.Logger.Logger.LogMessage("Keyboard Filtering View - Open");

        if (window != null)
        {
            this.window = window;
            // The previous title is kept so that SaveKeyboardSettings can put it back; with a null
            // window, neither the title change nor the restore happens.
            windowOldTitle = window.TitleText;
            window.TitleText = "        KEYBOARD FILTERING";
        }
        this.rootModel = _settings;
        // radio button status
        CheckBoxState = rootModel.keyboardFiltering.enableKeyboardFiltering;
        // setting radiobutton behavior
        SetRadioButtons(CheckBoxState);
        CheckKeyboardFilterStatus();
        // creating the View model for configure keyboard
        var tempKeyboard = new KeyboardFilteringViewModel(rootModel);
        tempKeyboard.RestoreHiddenCombinations();
        keyboardConfigurationViewModel = tempKeyboard;

        Utility.Logger.Logger.LogMessage("Keyboard Filtering View - loaded");
    }

    #endregion Constructors

    #region Variables

    private string windowOldTitle;
    private MainMenuViewModel window;

    // to bind key view enable true and false depending on whether keyboard configuraiton is in scope
    private bool _keyboardFilterViewEnable = true;

    /// <summary>
    /// Read once when the object is built, so Margin does not follow later changes in screen width.
    /// </summary>
    private double _viewWidth = SystemParameters.PrimaryScreenWidth;
    private bool _configureKeyboard;

    // for colors
    private string _installDriverTextColor;

    private string _uninstallDriverTextColor;
    private bool _driverInstalled;
    private bool _driverUninstalled;       
    private string _installBackGround;
    private string _uninstallBackGround;
    private string _configureTextColor;
    private string _configureBackGround;
    
    private Utility.Common.RelayCommand _donePress;
    private Utility.Common.RelayCommand _listview_KeyboardFiltering;
    private Utility.Common.RelayCommand _configureKeyboardFiltering;

    private Utility.Common.RelayCommand _configureKeyboardShortcut;

    private Visibility _configurationMessageVisibility = Visibility.Hidden;
    private Visibility _keyboardShortcutMessageVisibility = Visibility.Hidden;
    private Visibility _surelockRestartVisibility = Visibility.Hidden;

    private KeyboardFilteringViewModel _keyboardConfigurationView;
    private KeyboardShortcutsViewModel _keyboardShortcutView;
    private bool _checkBoxState;

    #endregion Variables

    #region Events

    public event EventHandler<EventArgs> SettingsChanged;

    #endregion Events

    #region Properties

    /// <summary>
    /// Right margin is 77% of the screen width read at construction; on a 1366-wide screen this
    /// gives Thickness(10, 10, 1051.82, 10).
    /// </summary>
    public object Margin
    {
        get
        {
            double marginLeft = 10;
            double marginTop = 10;
            double hScale = 0.77;
            return new Thickness(marginLeft, marginTop, hScale * _viewWidth, 10);
        }
    }

    // tell whether view is visible or not
    public bool KeyboardFilterViewEnable
    {
        get { return _keyboardFilterViewEnable; }
        set
        {
            _keyboardFilterViewEnable = value;
            OnPropertyChanged("KeyboardFilterViewEnable");
        }
    }

    /// <summary>
    /// True only while CheckBoxState is true, because SetRadioButtons is the only writer here.
    /// </summary>
    public bool configureKeyboardFilteringEnable
    {
        get { return _configureKeyboard; }
        set
        {
            _configureKeyboard = value;
            OnPropertyChanged("configureKeyboardFilteringEnable");
        }
    }
    public string installDriverTextColor
    {
        get
        {
            return _installDriverTextColor;
        }
        set
        {
            _installDriverTextColor = value;
            OnPropertyChanged("installDriverTextColor");
        }
    }
    public string uninstallDriverTextColor
    {
        get
        {
            return _uninstallDriverTextColor;
        }
        set
        {
            _uninstallDriverTextColor = value;
            OnPropertyChanged("uninstallDriverTextColor");
        }
    }
    public bool enableInstallDriver
    {
        get
        {
            return _driverInstalled;
        }
        set
        {
            _driverInstalled = value;
            OnPropertyChanged("enableInstallDriver");
        }
    }
    public bool enableUninstallDriver
    {
        get
        {
            return _driverUninstalled;
        }
        set
        {
            _driverUninstalled = value;
            OnPropertyChanged("enableUninstallDriver");
        }
    }
    public string installDriverBackColor
    {
        get
        {
            return _installBackGround;
        }
        set
        {
            _installBackGround = value;
            OnPropertyChanged("installDriverBackColor");
        }
    }
    public string uninstallDriverBackColor
    {
        get { return _uninstallBackGround; }
        set
        {
            _uninstallBackGround = value;
            OnPropertyChanged("uninstallDriverBackColor");
        }
    }
    public string configureTextColor
    {
        get { return _configureTextColor; }
        set
        {
            _configureTextColor = value;
            OnPropertyChanged("configureTextColor");
        }
    }
    public string configureBackColor
    {
        get { return _configureBackGround; }
        set
        {
            _configureBackGround = value;
            OnPropertyChanged("configureBackColor");
        }
    }

    #region Commands

    public System.Windows.Input.ICommand Done
    {
        get
        {
            if (_donePress == null)
            {
                // Each command is created on first read and then cached, so every binding gets the
                // same instance; the handlers ignore the command parameter.
                _donePress = new Utility.Common.RelayCommand(p => DonePressed(p));
            }
            return _donePress;
        }
    }
  
    public System.Windows.Input.ICommand Listview_KeyboardFiltering
    {
        get
        {
            if (_listview_KeyboardFiltering == null)
            {
                _listview_KeyboardFiltering = new Utility.Common.RelayCommand(p => ToggleCheckBox());
            }
            return _listview_KeyboardFiltering;
        }
    }

    public System.Windows.Input.ICommand configureKeyboardFiltering
    {
        get
        {
            if (_configureKeyboardFiltering == null)
            {
                _configureKeyboardFiltering = new Utility.Common.RelayCommand(
                    p => ConfigureKeyboardFilteringPressed(p));
            }
            return _configureKeyboardFiltering;
        }
    }

    public System.Windows.Input.ICommand configureKeyboardShortcut
    {
        get
        {
            if (_configureKeyboardShortcut == null)
            {
                _configureKeyboardShortcut = new Utility.Common.RelayCommand(
                    p => ConfigureKeyboardShortcutPressed(p));
            }
            return _configureKeyboardShortcut;
        }
    }

    #endregion Commands

    public Visibility configurationVisibility
    {
        get { return _configurationMessageVisibility; }
        set
        {
            _configurationMessageVisibility = value;
            OnPropertyChanged("configurationVisibility");
        }
    }

    public Visibility keyboardShortcutVisibility
    {
        get { return _keyboardShortcutMessageVisibility; }
        set
        {
            _keyboardShortcutMessageVisibility = value;
            OnPropertyChanged("keyboardShortcutVisibility");
        }
    }


    public Visibility surelockRestartVisibility
    {
        get
        {
            return _surelockRestartVisibility;
        }
        set
        {
            _surelockRestartVisibility = value;
            OnPropertyChanged("surelockRestartVisibility");
        }
    }

    #endregion Properties


    #region Methods

    private void CheckKeyboardFilterStatus()
    {
        if (!Utility.Utils.IsKeyboardDriverInstalled())
        {
            Utility.Common.DriverCom.ClearKeyboardEntries();
        }
    }

    /// <summary>
    /// This uses an event-handler signature. It hides the restart notice and re-enables the key
    /// view, and it is the only member here that writes either one.
    /// </summary>
    public void ResetRestartView(object sender, EventArgs args)
    {
        surelockRestartVisibility = Visibility.Hidden;
        KeyboardFilterViewEnable = true;
    }
    #region Command Methods

    private void DonePressed(object obj)
    {
        SaveKeyboardSettings();
    }

    public void ToggleCheckBox()
    {
        CheckBoxState = !CheckBoxState;
    }

    /// <summary>
    /// Handler for both the filter view model's Completed and the shortcut view model's Finished;
    /// uses Collapsed rather than the initial Hidden, so the panels give up their layout space.
    /// </summary>
    public void HideConfigurationViews(object sender, EventArgs args)
    {
        configurationVisibility = Visibility.Collapsed;
        keyboardShortcutVisibility = Visibility.Collapsed;
        // keyboard filtring configuration visibility false
    }

    private void ConfigureKeyboardShortcutPressed(object obj)
    {
        HandleKeyboardShortcutConfigure();
    }

    private void HandleKeyboardShortcutConfigure()
    {
        // A fresh shortcut view model is made on each press and given the window. The property
        // setter hooks its Finished event before the panel is made visible.
        var keyboardShortcut = new KeyboardShortcutsViewModel(rootModel, window);
        keyboardShortcutViewModel = keyboardShortcut;
        keyboardShortcutVisibility = Visibility.Visible;
    }

    private void ConfigureKeyboardFilteringPressed(object obj)
    {
        ShowConfigurationView();
    }

    public void ShowConfigurationView()
    {
        // Unlike the constructors, this passes the window and skips RestoreHiddenCombinations; the
        // previous instance is replaced.
        KeyboardFilteringViewModel tempKeyboard = new KeyboardFilteringViewModel(this.rootModel, window);
        keyboardConfigurationViewModel = tempKeyboard;

        configurationVisibility = Visibility.Visible;

        // Driver entries are cleared whenever the panel opens; filters go back to the driver only
        // in SaveKeyboardSettings, and only if the checkbox is on.
        Utility.Common.DriverCom.ClearKeyboardEntries();
    }

    #endregion Command Methods

    /// <summary>
    /// Enabled and disabled states each set the configure button's enabled flag and its background
    /// and text color pair together.
    /// </summary>
    private void SetRadioButtons(bool checkBoxCheck)
    {
        if (checkBoxCheck)
        {
            configureKeyboardFilteringEnable = true;
            
            // colors
            configureBackColor = "#FFFFD700";
            configureTextColor = "Black";
        }

        else
        {
            configureKeyboardFilteringEnable = false;
            
            // colors
            configureBackColor = "#FF505050";
            configureTextColor = "DarkGray";
        }
    }

    #region managing buttons states

    public bool CheckBoxState
    {
        get { return _checkBoxState; }
        set
        {
            // SetRadioButtons runs before the change notice, so toggling through the list command
            // or a binding keeps the configure button in step.
            _checkBoxState = value;
            SetRadioButtons(value);
            OnPropertyChanged("CheckBoxState");
        }
    }

    #endregion managing buttons states

    public KeyboardFilteringViewModel keyboardConfigurationViewModel
    {
        get { return _keyboardConfigurationView; }
        set
        {
            _keyboardConfigurationView = value;
            // Every assignment subscribes HideConfigurationViews to the new instance's Completed
            // event, which is how the panel closes itself.
            _keyboardConfigurationView.Completed +=
                new EventHandler<EventArgs>(HideConfigurationViews);
            OnPropertyChanged("keyboardConfigurationViewModel");
        }
    }

    public KeyboardShortcutsViewModel keyboardShortcutViewModel
    {
        get { return _keyboardShortcutView; }
        set
        {
            _keyboardShortcutView = value;
            _keyboardShortcutView.Finished +=
                new EventHandler<EventArgs>(HideConfigurationViews);
            OnPropertyChanged("keyboardShortcutViewModel");
        }
    }

    #region Commands Executions

    public void SaveKeyboardSettings()
    {
        Utility.Logger.Logger.LogMessage("Keyboard Filtering View - Done");

        // Rebuilds the filter view model from rootModel and reads KeyFilters and KeyCombinations
        // from this new instance, not from the one the panel was using.
        KeyboardFilteringViewModel tempKeyboard = new KeyboardFilteringViewModel(rootModel);
        keyboardConfigurationViewModel = tempKeyboard;

        // The checkbox value is written into the model before it is saved, so the file records
        // whether filtering is on.
        rootModel.keyboardFiltering.enableKeyboardFiltering = CheckBoxState;
        AppHelpers.SaveModelToFile(rootModel, String.Empty, false);

        // When enabled, a non-empty filter list is sent to the driver and an empty one clears it;
        // these two checks are mutually exclusive.
        if (CheckBoxState)
        {
            if (keyboardConfigurationViewModel.KeyFilters.Count != 0)
            {
                Utility.Common.DriverCom.SendKeyboardCombination(keyboardConfigurationViewModel.KeyFilters);
            }

            if (keyboardConfigurationViewModel.KeyFilters.Count == 0)
            {
                Utility.Common.DriverCom.ClearKeyboardEntries();
            }
            // Only a combination of Win and Tab alone, with Ctrl, Alt and Shift all false, turns
            // on DisableLockWorkstation. For example, Win+Ctrl+Tab alone gives false.
            if (keyboardConfigurationViewModel.KeyCombinations.Any(e => e.Win == true &&
                     e.Key == "Tab" && e.Ctrl == false && e.Alt == false && e.Shift == false))
            {
                Utility.Utils.DisableLockWorkstation(true);
            }
            else
            {
                Utility.Utils.DisableLockWorkstation(false);
            }
        }
        else
        {
            // When filtering is off, driver entries are cleared and lock-workstation blocking is
            // always switched off, whatever the model's combinations hold.
            Utility.Common.DriverCom.ClearKeyboardEntries();
            Utility.Utils.DisableLockWorkstation(false);
        }

        if (window != null)
        {
            window.TitleText = windowOldTitle;
        }

        // Raised last, after the model is saved and the driver is updated, with null event args.
        if (SettingsChanged != null)
            SettingsChanged(this, null);
        Utility.Logger.Logger.LogMessage("Keyboard Filtering View - Closed");
    }

    #endregion Commands Executions

    #endregion Methods
}

#endregion Clases
