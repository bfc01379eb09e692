using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Logger;
using Utility.ModelObjects;

#region ExportSettings dialog

/// <summary>
/// View model for the export settings dialog. It stays subscribed to display changes until Close
/// runs.
/// </summary>
public sealed class ExportViewModel3 : ViewModelBase
{
    #region Attributes

    private EventHandler<EventArgs> closeRequested;

    SaveFileDialog saveFileDialog;
    Thickness buttonMargin;
    double viewWidth;
    double viewHeight;
    private RelayCommand _ok;
    private RelayCommand _cancel;
    private RelayCommand _browse;
    private RelayCommand _okerror;
    private string exportFile = "mySureLockSettings.surelock";

    private MessageBoxViewModel messageBox;

    #endregion

    public ExportViewModel3(RootModel lmodel)
    {
        rootModel = lmodel;
        InitializeSizes();

        // SystemEvents is static, so this subscription keeps the instance reachable until Close
        // removes it.
        SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
    }

    #region events and commands

    /// <summary>
    /// Registers a handler that is invoked when the view closes
    /// </summary>
    /// <param name="handler"></param>
    public void AddCloseHandler(EventHandler<EventArgs> handler)
    {
        // Compare-and-swap loop, retried until the combined list is stored without a concurrent
        // change in between.
        EventHandler<EventArgs> current = closeRequested;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            EventHandler<EventArgs> combined = (EventHandler<EventArgs>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref closeRequested, combined, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Unregister a local event handler when a view is unloaded
    /// </summary>
    /// <param name="handler"></param>
    public void RemoveCloseHandler(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> current = closeRequested;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            EventHandler<EventArgs> remaining = (EventHandler<EventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref closeRequested, remaining, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Notifies the close handlers, hides the touch keyboard and stops listening to display changes
    /// </summary>
    public void Close()
    {
        // The keyboard is hidden only when a handler is attached, but the display-change handler
        // is removed either way. A repeated Close just removes it again, which does nothing.
        if (closeRequested != null)
        {
            closeRequested(this, null);
            WindowManager.HideTouchKeyboard();
        }
        SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
    }

    /// <summary>
    /// Invoked when display settings changes occur
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
    {
        InitializeSizes();
    }
    /// <summary>
    /// Handle the sizes of the settings view
    /// </summary>
    private void InitializeSizes()
    {
        double screenHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
        double screenWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
        if (AppHelpers.IsLandscapeScreen())
        {
            // Sizes scale from a 1366x768 reference. A 1920x1080 landscape screen gives
            // 1920*900/1366 ≈ 1264.97 wide and 1080*280/768 = 393.75 high.
            ViewWidth = (screenWidth * 900) / 1366;
            ViewHeight = (screenHeight * 280) / 768;
        }
        else
        {
            // Portrait uses a 768x1366 reference. A 1080x1920 screen gives 1080*600/768 = 843.75
            // wide and 1920*280/1366 ≈ 393.56 high.
            ViewWidth = (screenWidth * 600) / 768;
            ViewHeight = (screenHeight * 280) / 1366;
        }
        // The bottom margin is 5/230 of the view height, so a 393.75 high view gets about 8.56.
        ButtonMargin = new Thickness(0, 0, 0, (ViewHeight * 5) / 230);
    }

    public Thickness ButtonMargin
    {
        get { return buttonMargin; }
        set
        {
            buttonMargin = value;
            OnPropertyChanged("ButtonMargin");
        }
    }
    public double ViewWidth
    {
        get { return viewWidth; }
        set
        {
            viewWidth = value;
            OnPropertyChanged("ViewWidth");
        }
    }
    public double ViewHeight
    {
        get { return viewHeight; }
        set
        {
            viewHeight = value;
            OnPropertyChanged("ViewHeight");
        }
    }
    /// <summary>
    /// OK button command
    /// </summary>
    public ICommand OK
    {
        get
        {
            if (_ok == null)
                _ok = new RelayCommand((param) => this.OkClicked());

            return _ok;
        }
    }
    /// <summary>
    /// Exports the settings file, returns false on failure to export
    /// </summary>
    /// <returns></returns>
    private bool ExportSettings()
    {
        try
        {
            // This trims rootModel itself before saving, so the limits also stay applied to the
            // in-memory model after export.
            this.EnforceUnlicensedLimits();
            AppHelpers.SaveModelToFile(this.rootModel, this.ExportFile, this.HasActivationCode());
            // The export name is recorded only after the save returned without an exception.
            this.rootModel.ssModel.ExportFileName = ExportFile;

            return true;
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
            // Any exception becomes false, and callers then show the write-error message.
            return false;

        }
    }
    /// <summary>
    /// Ok button click event
    /// </summary>
    /// <returns></returns>
    void OkClicked()
    {
        try
        {
            if (!string.IsNullOrWhiteSpace(ExportFile))
            {
                // For an existing file nothing is written here. The export happens in the
                // Confirmed handler once the user agrees to overwrite.
                if (File.Exists(ExportFile))
                {
                    ConfirmOverwrite();
                }
                else
                {
                    if (!ExportSettings())
                    {
                        string message = Utility.ModelObjects.UIText.__GetString("Menu_ErrorWritingExportFile");
                        string exportError = Utility.ModelObjects.UIText.__GetString("Menu_SettingsExport");
                        ShowMessage(message, exportError);
                        return;
                    }

                    // The full path is shown here, while the confirmation path shows at most 26
                    // characters of it.
                    string exportedMessage = ExportFile + Utility.ModelObjects.UIText.__GetString("Menu_SettingsExported");
                    string exportedError = Utility.ModelObjects.UIText.__GetString("Menu_SettingsExport");
                    this.ShowMessage(exportedMessage, exportedError);
                    return;
                }

            }
            else
            {
                // Dismissing this blank-name message also closes the dialog, through the UnLoaded
                // handler on the message box.
                this.ShowMessage(Utility.ModelObjects.UIText.__GetString("Menu_BlankSettingsFile"), Utility.ModelObjects.UIText.__GetString("Menu_SettingsExport"));

            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
            ShowMessage(Utility.ModelObjects.UIText.__GetString("Menu_ErrorWritingExportFile"), Utility.ModelObjects.UIText.__GetString("Menu_SettingsExport"));
        }
    }
    /// <summary>
    /// Cancel button event
    /// </summary>
    public ICommand Cancel
    {
        get
        {
            if (_cancel == null)
                _cancel = new RelayCommand((param) => this.CancelClicked());

            return _cancel;
        }
    }
    /// <summary>
    /// Cancel button event
    /// </summary>
    void CancelClicked()
    {
        Close();
    }
    /// <summary>
    /// Command for the folder browse dialog and sets the export file name
    /// </summary>
    public ICommand Browse
    {
        get
        {
            if (_browse == null)
                _browse = new RelayCommand((param) => this.OpenFolderBrowserDialog());

            return _browse;
        }
    }
    /// <summary>
    /// Ok button command in the error dialog
    /// </summary>
    public ICommand OkError
    {
        get
        {
            if (_okerror == null)
                _okerror = new RelayCommand((param) => this.OkErrorClicked());

            return _okerror;
        }
    }
    /// <summary>
    /// Ok button command in the error dialog, closes this view
    /// </summary>
    void OkErrorClicked()
    {
        Close();
    }

    #endregion

    public String ExportFile
    {
        get { return exportFile; }
        set
        {
            exportFile = value;
            OnPropertyChanged("ExportFile");
        }
    }
    /// <summary>
    /// Loads the export settings folder browse dialog
    /// </summary>
    private void OpenFolderBrowserDialog()
    {
        try
        {
            saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = Utility.ModelObjects.UIText.__GetString("Menu_SureLockSettingsFile");
            saveFileDialog.InitialDirectory = KeySureSecure.MetroSecureSecuritySettings.xmlPath;
            saveFileDialog.ShowDialog();

            // SafeFileName is empty when no file was chosen, and ExportFile then keeps its
            // previous value.
            if (saveFileDialog.SafeFileName.Equals(String.Empty))
            {
            }
            else
                ExportFile = saveFileDialog.FileName;
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
            return;
        }
    }
    /// <summary>
    /// Limits the exported apps and keyboard combinations if not licensed
    /// </summary>
    public void EnforceUnlicensedLimits()
    {
        if (!rootModel.isLicensed)
        {
            // Only the first two entries (indexes 0 and 1) are kept. Removing from the end keeps
            // earlier indexes stable, so with 5 apps indexes 4, 3 and 2 are removed.
            if (rootModel.allowedAppsModel.allowedapps.Count > 2)
            {
                for (int ii = (rootModel.allowedAppsModel.allowedapps.Count - 1); ii >= 2; ii--)
                {
                    rootModel.allowedAppsModel.allowedapps.RemoveAt(ii);
                }
            }

            if (rootModel.keyboardFiltering.keyboardCombinations.Count > 2)
            {
                for (int ii = (rootModel.keyboardFiltering.keyboardCombinations.Count - 1); ii >= 2; ii--)
                {
                    rootModel.keyboardFiltering.keyboardCombinations.RemoveAt(ii);
                }
            }
        }
    }

    /// <summary>
    /// For confirmation viewmodel
    /// </summary>
    private ConfirmationViewModel confirmationView;

    public ConfirmationViewModel confirmationViewModel
    {
        get { return confirmationView; }
        set
        {
            confirmationView = value;
            // Each assignment hooks a new Confirmed handler. ConfirmOverwrite builds a fresh view
            // model per overwrite prompt, so each handler serves one prompt.
            confirmationView.Confirmed += (sender, args) =>
            {
                ParentEnabled = true;
                ConfirmationViewVisible = Visibility.Collapsed;
                // Non-null args mean the user confirmed the overwrite. With null, the dialog just
                // closes and nothing is exported.
                if (args != null)
                {
                    //export the settings
                    bool exported = ExportSettings();
                    DisplayConfirmationMessageBox(exported);
                }
            };

            OnPropertyChanged("confirmationViewModel");
        }
    }
    /// <summary>
    /// Message box after user confirmation
    /// </summary>
    /// <param name="exported">exported</param>
    private void DisplayConfirmationMessageBox(bool exported)
    {
        string displayMesssage = ExportFile;
        // Paths longer than 26 characters are cut to the first 26 plus "...", so a 40-character
        // path shows as 29 characters.
        if (displayMesssage.Length > 26)
        {
            displayMesssage = displayMesssage.Substring(0, 26);
            displayMesssage += "...";
        }

        messageBoxViewModel = new MessageBoxViewModel();
        messageBoxViewModel.Title = Utility.ModelObjects.UIText.__GetString("Menu_SettingsExport");

        if (exported)
        {
            messageBoxViewModel.Message = displayMesssage + UIText.__GetString("Menu_SettingsExported");
        }
        else
        {
            messageBoxViewModel.Message = UIText.__GetString("Menu_ErrorWritingExportFile");

        }
        // The parent stays disabled until the message box unloads, and that also closes the whole
        // export view.
        ParentEnabled = false;
        MessageBoxVisible = Visibility.Visible;
    }

    /// <summary>
    /// Message box view model
    /// </summary>
    public MessageBoxViewModel messageBoxViewModel
    {
        get { return messageBox; }
        set
        {
            messageBox = value;
            // Dismissing any message box closes the export dialog, whether it reported success or
            // an error.
            messageBox.UnLoaded += (object sender, EventArgs e) =>
            {
                MessageBoxVisible = Visibility.Collapsed;
                ParentEnabled = true;
                Close();
            };
            OnPropertyChanged("messageBoxViewModel");
        }
    }

    public bool ParentEnabledValue = true;
    /// <summary>
    /// Sets the parent grid interactive when settings dialog is closed.
    /// </summary>
    public bool ParentEnabled
    {
        get { return ParentEnabledValue; }
        set
        {
            ParentEnabledValue = value;
            OnPropertyChanged("ParentEnabled");
        }
    }

    private Visibility confirmationViewVisible = Visibility.Collapsed;
    /// <summary>
    /// Makes ConfirmationView visible. Used to disable this Parent container. Does not notify to show the view.
    /// </summary>
    public Visibility ConfirmationViewVisible
    {
        get { return confirmationViewVisible; }
        set
        {
            confirmationViewVisible = value;
            OnPropertyChanged("ConfirmationViewVisible");
        }
    }

    private Visibility messageBoxVisible = Visibility.Collapsed;
    /// <summary>
    /// Makes the message box visible. Used to disable this Parent container. Does not notify to show the view.
    /// </summary>
    public Visibility MessageBoxVisible
    {
        get { return messageBoxVisible; }
        set
        {
            messageBoxVisible = value;
            OnPropertyChanged("MessageBoxVisible");
        }
    }

    /// <summary>
    /// Confirm overwriting the settings file
    /// </summary>
    void ConfirmOverwrite()
    {
        string displayMesssage = ExportFile;
        if (displayMesssage.Length > 26)
        {
            displayMesssage = displayMesssage.Substring(0, 26);
            displayMesssage += "...";
        }
        // Assigning through the property attaches the Confirmed handler before the prompt becomes
        // visible.
        confirmationViewModel = new ConfirmationViewModel();
        confirmationViewModel.Title = UIText.__GetString("Menu_SettingsExport");
        confirmationViewModel.Message = UIText.__GetString("Menu_File") + displayMesssage + UIText.__GetString("Menu_WarningOverwriteSettingsFile");
        ConfirmationViewVisible = Visibility.Visible;
        ParentEnabled = false;
    }

    /// <summary>
    /// Displays a message box on click
    /// </summary>
    /// <param name="message">Message to be shown in the box</param>
    /// <param name="title">Title of the message box</param>
    public void ShowMessage(string message, string title)
    {
        // Each message replaces the previous message view model and attaches UnLoaded again on the
        // new one.
        this.messageBoxViewModel = new MessageBoxViewModel();
        this.messageBoxViewModel.Title = title;
        this.messageBoxViewModel.Message = message;
        this.ParentEnabled = false;
        this.MessageBoxVisible = Visibility.Visible;
    }

    /// <summary>
    /// Launches the Keyboard on click
    /// </summary>
    public ICommand LaunchKeyboard
    {
        get
        {
            if (_keyboard == null)
                _keyboard = new RelayCommand(this.OpenKeyboard);

            return _keyboard;
        }
    }

    private RelayCommand _keyboard;

    //Opens the keyboard
    private void OpenKeyboard(object param)
    {
        WindowManager.LaunchTouchKeyboard(rootModel);
    }

}

#endregion
