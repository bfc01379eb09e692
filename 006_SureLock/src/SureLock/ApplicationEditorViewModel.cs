/*
 * Backs the dialog that adds or edits one allowed application. Every bound property reads and
 * writes a single working ApplicationSettingsModel, and the caller gets the edited values back
 * through GetSettings or GetApplicationSettingsModelClone. Values come from typing, from file and
 * folder pickers, or from a separate picker window whose Closed handler copies the chosen name and
 * path in. The Add command checks the path and may record a hidden helper entry in
 * AssociatedApplication. It then encrypts the password into the model, sets IsValid and raises
 * Confirmed. Cancel clears Label and ExePath and raises the same Confirmed event without setting
 * IsValid, so listeners tell the outcomes apart by IsValid.
 */
using Utility.Common;
using Utility.Model;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Views;
using s = SureLockWin8.Model;

internal sealed class ApplicationEditorViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// Backing delegate for Confirmed; OnConfirmed raises it on both the add path and the cancel
    /// path.
    /// </summary>
    private EventHandler<EventArgs> _requestClose;

    /// <summary>
    /// Backing delegate for PickerClosed, raised at the end of selectAppView_Closed whether or not
    /// an application was chosen.
    /// </summary>
    private EventHandler<EventArgs> _pickerClosed;
    /// <summary>
    /// The single working model that every bound property reads and writes.
    /// </summary>
    private s.ApplicationSettingsModel _appitem;

    /// <summary>
    /// Set to true only by AddNewApp after all checks pass; the cancel path leaves it as it is.
    /// </summary>
    private bool isValid = false;

    /// <summary>
    /// Add mode starts from an empty model; the edit constructor chains here first and then
    /// replaces that model.
    /// </summary>
    public ApplicationEditorViewModel(s.RootModel rootModel)
    {
        this.rootModel = rootModel;

        _appitem = new s.ApplicationSettingsModel();
    }

    // Edits a copy of an allowed application (ApplicationSettingsViewModel.EditClicked); the list keeps the original until Done.
    public ApplicationEditorViewModel(s.RootModel rootModel, s.ApplicationSettingsModel app) : this(rootModel)
    {
        // Copies field by field. Password is not part of the copy: the decrypted text goes to the
        // password field instead, and AddNewApp encrypts it back into the model only when it is
        // non-blank.
        _appitem = new s.ApplicationSettingsModel { Label = app.Label, ExePath = app.ExePath, Parameter = app.Parameter, WorkingDirectory = app.WorkingDirectory,
            IconPath = app.IconPath, RunAsAdmin = app.RunAsAdmin, LaunchAtStarup = app.LaunchAtStarup, HideIconOnHomeScreen = app.HideIconOnHomeScreen,
            PinToTaskbar = app.PinToTaskbar, Minimized = app.Minimized, IsIdleTimeoutApp = app.IsIdleTimeoutApp, Position = app.Position };
        if (!String.IsNullOrWhiteSpace(app.Password))
            password = MD5.DecryptString(app.Password, ApplicationConstants.MINIMIZE_PasswordKey);
    }

    /// <summary>
    /// Returns the working instance itself, not a new copy; it is the same object GetSettings
    /// returns.
    /// </summary>
    public s.ApplicationSettingsModel GetApplicationSettingsModelClone()
    {
        return _appitem;
    }
    #region Events
    #region CloseWizard
    /// <summary>
    /// Raised when requesting to close the editor.
    /// </summary>
    public event EventHandler<EventArgs> Confirmed
    {
        add { _requestClose += value; }
        remove { _requestClose -= value; }
    }
    #endregion CloseWizard
    #region PickerClosed
    /// <summary>
    /// Raised when the application picker window is closed.
    /// </summary>
    public event EventHandler<EventArgs> PickerClosed
    {
        add { _pickerClosed += value; }
        remove { _pickerClosed -= value; }
    }
    #endregion PickerClosed
    #endregion Events

    #region Properties
    #region IsValid
    /// <summary>
    /// Isvalid Property
    /// </summary>
    public bool IsValid
    {
        get { return isValid; }
        set { isValid = value; }
    }
    #endregion IsValid


    /// <summary>
    /// Raises the Confirmed Event
    /// </summary>
    public void OnConfirmed()
    {
        //If the event is desubscribed this will be null; Hence checking.
        if (_requestClose != null)
        {
            // Passes null instead of EventArgs.Empty, so handlers must not read the args. The
            // touch keyboard is hidden only when someone is subscribed.
            _requestClose(this, null);
            WindowManager.HideTouchKeyboard();
        }
    }

    /// <summary>
    /// Filled by AddNewApp when AppHelpers.IsFileAssociationMissing reports true for the chosen
    /// file's extension: a hidden entry for the program that should open it. Otherwise it stays
    /// null.
    /// </summary>
    private s.ApplicationSettingsModel associatedApplication = null;
    public s.ApplicationSettingsModel AssociatedApplication
    {
        get { return associatedApplication; }
        set { associatedApplication = value; }
    }

    /// <summary>
    /// Same instance as GetApplicationSettingsModelClone, so later edits through this view model
    /// show up in it.
    /// </summary>
    public s.ApplicationSettingsModel GetSettings()
    {
        return _appitem;
    }
    #region ImagePath
    /// <summary>
    /// ImagePath Property
    /// </summary>
    public string IconPath
    {
        get { return _appitem.IconPath; }
        set
        {
            _appitem.IconPath = value;
            // Each setter writes straight into _appitem and raises PropertyChanged with the
            // property's own name; renaming a property means changing this string too.
            OnPropertyChanged("IconPath");
        }
    }

    #endregion ImagePath
    #region ExePath
    /// <summary>
    /// ExePath Property
    /// </summary>
    public string ExePath
    {
        get { return _appitem.ExePath; }
        set
        {
            _appitem.ExePath = value;
            OnPropertyChanged("ExePath");
        }
    }
    #endregion ExePath
    #region Label
    /// <summary>
    /// Label Property
    /// </summary>
    public string Label
    {
        get { return _appitem.Label; }
        set
        {
            _appitem.Label = value;
            OnPropertyChanged("Label");
        }
    }
    #endregion Label
    #region Parameter
    /// <summary>
    /// Parameter Property
    /// </summary>
    public string Parameter
    {
        get { return _appitem.Parameter; }
        set
        {
            _appitem.Parameter = value;
            OnPropertyChanged("Parameter");
        }
    }
    #endregion Parameter
    #region WorkingDirectory
    /// <summary>
    /// WorkingDirectory Property
    /// </summary>
    public string WorkingDirectory
    {
        get { return _appitem.WorkingDirectory; }
        set
        {
            _appitem.WorkingDirectory = value;
            OnPropertyChanged("WorkingDirectory");
        }
    }
    #endregion WorkingDirectory

    #region Password
    /// <summary>
    /// Password Property
    /// </summary>
    private string password;
    /// <summary>
    /// Held outside _appitem as plain text while editing; AddNewApp writes it into the model in
    /// encrypted form.
    /// </summary>
    public string Password
    {
        get { return password; }
        set
        {
            password = value;
            OnPropertyChanged("Password");
        }
    }
    #endregion Password

    #endregion Properties
    #region Command

    #region Add
    /// <summary>
    /// Add Command
    /// </summary>
    private RelayCommand _add;
    public ICommand Add
    {
        get
        {
            if (_add == null)
            {
                // Commands are created lazily on first get and then reused, so every binding sees
                // one instance.
                _add = new RelayCommand(param => this.OnAdd(param));
            }
            return _add;
        }
    }
    #endregion Add
    #region Cancel
    /// <summary>
    /// Cancel Command
    /// </summary>
    private RelayCommand _cancel;
    public ICommand Cancel
    {
        get
        {
            if (_cancel == null)
            {
                _cancel = new RelayCommand(param => this.OnCancel(param));
            }
            return _cancel;
        }
    }
    #endregion Cancel


    #region CancelEdit
    private RelayCommand cancelEdit;
    public ICommand CancelEdit
    {
        get
        {
            if (cancelEdit == null)
                cancelEdit = new RelayCommand(param => this.OnCancelEdit(param));
            return cancelEdit;
        }
    }
    #endregion

    #region AppsList
    /// <summary>
    /// AppsList Command
    /// </summary>
    private RelayCommand _appsList;

    public ICommand AppsList
    {
        get
        {
            if (_appsList == null)
            {
                _appsList = new RelayCommand(param => this.OpenAppPicker());
            }
            return _appsList;
        }
    }

    /// <summary>
    /// Opens the picker without blocking (Show, not ShowDialog), so this returns at once and the
    /// chosen application arrives later in selectAppView_Closed.
    /// </summary>
    public void OpenAppPicker()
    {
        AppPickerViewModel _SelectApplication = new AppPickerViewModel(rootModel);

        var selectAppView = new AppPickerWindow();
        // Subscribed before Show so the close is never missed; the handler unsubscribes itself.
        selectAppView.Closed += selectAppView_Closed;
        selectAppView.DataContext = _SelectApplication;
        selectAppView.Show();
    }

    void selectAppView_Closed(Object sender, EventArgs e)
    {
        AppPickerViewModel appViewModel=null;
        if (sender is AppPickerWindow)
        {
            (sender as AppPickerWindow).Closed -= selectAppView_Closed;
            appViewModel = (sender as AppPickerWindow).DataContext as AppPickerViewModel;
        }
        
        if (appViewModel != null)
        {
            // Asks the picker's Worker to cancel in case it is still busy when the window closes.
            if (appViewModel.Worker!=null)
                appViewModel.Worker.CancelAsync();

            if (appViewModel.SelectedApplication != null)
            {
                InstalledApplicationModel tempAppModel = appViewModel.SelectedApplication;
                // Assigned through the properties, not _appitem, so the bound fields refresh. Both
                // values are overwritten, even a label the user typed.
                Label = tempAppModel.AppName;
                ExePath = tempAppModel.AppPath;
            }
        }

        // Raised even when the window closed without a selection or carried a different
        // DataContext.
        if (_pickerClosed != null)
            _pickerClosed(this, null);
    }
    #endregion AppsList
    #region Browse
    /// <summary>
    /// Browse Command
    /// </summary>
    private RelayCommand _browse;
    public ICommand Browse
    {
        get
        {
            if (_browse == null)
            {
                _browse = new RelayCommand(param => this.OnBrowse());
            }
            return _browse;
        }
    }
    void OnBrowse()
    {
        try
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            dlg.DefaultExt = ".exe";
            dlg.Filter = ".exe, .msi, .bat, .cmd files (*.exe, *.msi,*.bat,*.cmd)|*.exe;*.msi;*.bat;*.cmd";

            // Starts in the folder of the current path when it points at an existing file,
            // otherwise in the 32-bit Program Files folder.
            if (!String.IsNullOrWhiteSpace(ExePath) && File.Exists(ExePath))
            {
                String initialDirectory = Path.GetDirectoryName(ExePath);
                dlg.InitialDirectory = initialDirectory;
            }
            else
            {
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            }

            // Keeps a chosen shortcut as the shortcut path itself instead of its target; AddNewApp
            // resolves such shortcuts later through LNK_EXT.
            dlg.DereferenceLinks = false;

            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                ExePath = dlg.FileName;

                // Fills only an empty label. For example, picking C:\Tools\run.bat with a blank
                // label sets it to run.bat, while a typed label is kept.
                if (String.IsNullOrWhiteSpace(this.Label))
                    this.Label = dlg.SafeFileName;
            }
        }
        catch (Exception ex)
        {
           // Dialog failures are only logged; the fields stay as they were.
           Utility.Logger.Logger.LogException(ex);
        }
    }
    #endregion Browse

    public bool PinToTaskbarEnabled
    {
        // Read-only and not notified, so a change to the taskbar setting reaches the view only
        // when it rebinds.
        get { return rootModel.ssModel.EnableTaskbar; }
    }

    public bool PinToTaskbar
    {
        get { return _appitem.PinToTaskbar; }
        set { _appitem.PinToTaskbar = value; OnPropertyChanged("PinToTaskbar"); }
    }

    public bool Minimized
    {
        get { return _appitem.Minimized; }
        set { _appitem.Minimized = value; OnPropertyChanged("Minimized"); }
    }

    /// <summary>
    /// The lower-case property name is what the view binds to, and PropertyChanged uses the same
    /// spelling.
    /// </summary>
    public bool runasAdminCheckBox
    {
        get
        {
            return _appitem.RunAsAdmin;
        }
        set
        {
            _appitem.RunAsAdmin = value;
            OnPropertyChanged("runasAdminCheckBox");
        }
    }

    public bool launchAtStartupCheckBox
    {
        get
        {
            return _appitem.LaunchAtStarup;
        }
        set
        {
            _appitem.LaunchAtStarup = value;
            OnPropertyChanged("launchAtStartupCheckBox");
        }
    }

    public bool HideIconCheckBox
    {
        get
        {
            return _appitem.HideIconOnHomeScreen;
        }
        set
        {
            _appitem.HideIconOnHomeScreen = value;
            OnPropertyChanged("HideIconCheckBox");
        }
    }

    #region BrowseIcon
    /// <summary>
    /// BrowseIcon Command
    /// </summary>
    private RelayCommand _browseIcon;
    public ICommand BrowseIcon
    {
        get
        {
            if (_browseIcon == null)
            {
                _browseIcon = new RelayCommand(param => this.OnBrowseIcon());
            }
            return _browseIcon;
        }
    }
    void OnBrowseIcon()
    {
        try
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            dlg.DefaultExt = ".jpg";
            dlg.Filter = "Image files (*.jpg, *.png, *.ico)|*.jpg;*.png;*.ico";

            bool? result = dlg.ShowDialog();
            // Only a confirmed choice replaces IconPath; cancelling keeps the old icon.
            if (result == true)
                IconPath = dlg.FileName;
        }
        catch (Exception ex)
        {
          Utility.Logger.Logger.LogException(ex);
        }
    }
    #endregion BrowseIcon
    #region BrowseWD
    /// <summary>
    /// BrowseWD Command
    /// </summary>
    private RelayCommand _browseWD;
    public ICommand BrowseWD
    {
        get
        {
            if (_browseWD == null)
            {
                _browseWD = new RelayCommand(param => this.OnBrowseWD());
            }
            return _browseWD;
        }
    }
    void OnBrowseWD()
    {
         // Dispose in finally releases the dialog even if ShowDialog throws; on cancel
         // WorkingDirectory is left as it was.
         FolderBrowserDialog folderDialog = new FolderBrowserDialog();
         try
         {  
             if (folderDialog.ShowDialog() == DialogResult.OK)
             {
                 String selectedFolderPath = folderDialog.SelectedPath;
                 this.WorkingDirectory = selectedFolderPath;
             }
            
         }
         finally
         {
             folderDialog.Dispose();
         }
    }
    #endregion BrowseWD


    #region AssociateApp


    private void AddNewApp()
    {
        try
        {
            // Checks run in order: empty path first, then a missing extension or a file that does
            // not exist. Each shows its own message and returns without setting IsValid or raising
            // Confirmed.
            if (string.IsNullOrEmpty(ExePath.Trim()))
            {
                System.Windows.MessageBox.Show(ApplicationConstants.AppMessageError, ApplicationConstants.MessageTitle, MessageBoxButton.OK,
                    MessageBoxImage.Stop);
                return;
            }
            string extension = Path.GetExtension(ExePath);
            // A path with no extension is rejected even if the file exists.
            if (string.IsNullOrWhiteSpace(extension) || !File.Exists(ExePath.Trim()))
            {
                System.Windows.MessageBox.Show(ApplicationConstants.AppMessageInvalidPath, ApplicationConstants.MessageTitle, MessageBoxButton.OK,
                 MessageBoxImage.Stop);
                return;
            }

            string shortcutTargetPath = null;
            // For a shortcut, the target's extension replaces the shortcut's own; for example, a
            // shortcut pointing at report.pdf continues as .pdf. If the target can't be resolved,
            // the shortcut extension is kept.
            if (extension.Equals(ApplicationConstants.LNK_EXT, StringComparison.InvariantCultureIgnoreCase))
            {
                shortcutTargetPath = AppHelpers.ResolveShortcutTarget(ExePath);

                if (!string.IsNullOrWhiteSpace(shortcutTargetPath))
                    extension = Path.GetExtension(shortcutTargetPath);
            }

            if (AppHelpers.IsFileAssociationMissing(extension))
            {
                // Extensions outside ApplicationConstants.FileExtensions look up the registered
                // handler and, if one is found, record it as a hidden entry labelled with its file
                // name. Listed extensions record the resolved shortcut target instead, which
                // happens only when ExePath was a shortcut.
                if (!ApplicationConstants.FileExtensions.Any(t => t.Equals(extension, StringComparison.InvariantCultureIgnoreCase)))
                {
                    string exepath = AppHelpers.GetFileAssociation(extension);
                    if (!String.IsNullOrWhiteSpace(exepath))
                        AssociatedApplication = new s.ApplicationSettingsModel() { HideIconOnHomeScreen = true, ExePathProp = exepath, Label = Path.GetFileName(exepath) };
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(shortcutTargetPath))
                        AssociatedApplication = new s.ApplicationSettingsModel() { HideIconOnHomeScreen = true, ExePathProp = shortcutTargetPath, Label = Path.GetFileName(shortcutTargetPath) };
                }
            }
            // A blank Password leaves _appitem.Password untouched.
            if (!String.IsNullOrWhiteSpace(Password))
                _appitem.Password = MD5.EncryptString(Password, ApplicationConstants.MINIMIZE_PasswordKey);
            // Set before OnConfirmed so Confirmed handlers can read it.
            IsValid = true;

            OnConfirmed();
        }
        catch (System.ComponentModel.Win32Exception w32Ex)
        {
            Utility.Logger.Logger.LogException(w32Ex);
            System.Windows.MessageBox.Show(w32Ex.Message, ApplicationConstants.MessageTitle, MessageBoxButton.OK,
                    MessageBoxImage.Stop);
        }
        catch (Exception ex)
        {
            Utility.Logger.Logger.LogException(ex);
            System.Windows.MessageBox.Show(ApplicationConstants.AppMessageError, ApplicationConstants.MessageTitle, MessageBoxButton.OK,
               MessageBoxImage.Stop);
        }
    }
    #endregion

    /// <summary>
    /// Blanks Label and ExePath on the working model, which in edit mode is only the copy, then
    /// raises Confirmed without setting IsValid.
    /// </summary>
    private void OnClose()
    {
        Label = null; ExePath = null;
        OnConfirmed();
    }



    private void OnAdd(object obj)
    {
        AddNewApp();

    }

    void OnCancel(object obj)
    {
        OnClose();
    }


    /// <summary>
    /// CancelEdit behaves exactly like Cancel.
    /// </summary>
    void OnCancelEdit(object obj)
    {
        OnClose();
    }

    #endregion Command
}
