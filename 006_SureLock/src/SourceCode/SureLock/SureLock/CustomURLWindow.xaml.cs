/*
 * Backs a dialog that adds or edits one website entry. Every editable property writes straight
 * into a fresh WebsiteSettingsModel. In edit mode the constructor fills it by copying fields from
 * the passed model through the same setters, so the passed model itself is not written to. Two
 * file dialogs fill in a local file as the URL or a custom icon path. Add validates the input,
 * derives a display name if it is blank, encrypts the password into the model, sets IsValid and
 * fires the completion event. Cancel fires the same event without setting IsValid, so the
 * subscriber checks IsValid before taking GetSettingsModel.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Interfaces;
using Utility.Model;
using Utility.Logger;
using System.IO;


public sealed class WebsiteEditorViewModel : ViewModelBase, IViewModel
{
    #region Delegates & Events

    /// <summary>
    /// Handlers attach only through the two methods below; RaiseCompleted raises it with null
    /// EventArgs.
    /// </summary>
    private event EventHandler<EventArgs> OnDataReady;

    public void AddCompletedHandler(EventHandler<EventArgs> handler)
    {
        OnDataReady += handler;
    }

    public void RemoveCompletedHandler(EventHandler<EventArgs> handler)
    {
        OnDataReady -= handler;
    }

    #endregion

    #region Private members

    /// <summary>
    /// Working copy that the bound properties write into and that GetSettingsModel hands out; it is
    /// created once in the constructor and not replaced.
    /// </summary>
    private WebsiteSettingsModel CustomURLModel;
    private bool isValid;
    private string buttontext;
    private int iconType;
    private int _urlType;
    /// <summary>
    /// Holds the plain-text password while editing; it reaches the model only in encrypted form, in
    /// AddClick.
    /// </summary>
    private string _password;

    #endregion

    #region Constructor & Destructor

    /// <summary>
    /// With no editModel the dialog starts empty in Add mode; otherwise values are copied one by
    /// one through the public setters, so IconType and URLType pass their enum checks and change
    /// notifications fire.
    /// </summary>
    public WebsiteEditorViewModel(
        RootModel rootModel,
        WebsiteSettingsModel editModel = null
        )
    {
        this.rootModel = rootModel;
        this.CustomURLModel = new WebsiteSettingsModel();
        if (editModel == null)
        {
            this.ButtonText = "Add";
        }
        else
        {
            ButtonText = "Edit";
            this.URL = editModel.URL;
            this.DisplayName = editModel.Name;
            this.AllowSubdomains = editModel.AllowSubDomains;
            this.AllowOnlyThis = editModel.AllowOnlyThis;
            this.StartingURL = editModel.StartingURL;
            this.HideURL = editModel.HideURL;
            this.ErrorRedirection = editModel.ErrorRedirection;
            this.IconType = (int)editModel.Icon;
            this.IconPath = editModel.IconPath;
            this.URLType = (int)editModel.Type;
            this.Position = editModel.Position;
            this.IsIdleTimeoutWebsite = editModel.IsIdleTimeoutWebsite; ;
            if (!string.IsNullOrWhiteSpace(editModel.Password))
            {
                // The stored password is encrypted with the file key; it is decrypted here so the
                // password box shows plain text, and it is encrypted again on Add.
                this.Password = MD5.DecryptString(editModel.Password , MyConstants.File_Encryption_Key);
            }

            // Makes the two scope options exclusive on load: when either is set, AllowOnlyThis
            // becomes the opposite of AllowSubDomains, so if both came in true only
            // AllowSubDomains stays true. This writes the model directly, so no change
            // notification is raised.
            if (CustomURLModel.AllowOnlyThis || CustomURLModel.AllowSubDomains)
            {
                CustomURLModel.AllowOnlyThis = !CustomURLModel.AllowSubDomains;
            }
        }
    }

    #endregion

    #region Public members

    /// <summary>
    /// Returns the live working model, not a copy; its Password is assigned only by AddClick, so it
    /// should be read after the completion event.
    /// </summary>
    public WebsiteSettingsModel GetSettingsModel()
    {
        return this.CustomURLModel;
    }

    public bool IsValid
    {
        get { return isValid; }
        set { isValid = value; }
    }

    public string ButtonText
    {
        get { return buttontext; }
        set
        {
            buttontext = value;
            OnPropertyChanged("ButtonVisibility");
        }
    }

    /// <summary>
    /// Int view of the icon enum for binding. The model is updated only when the value is a defined
    /// enum member; an undefined value is kept here but leaves the model's Icon unchanged.
    /// </summary>
    public int IconType
    {
        get { return iconType; }
        set
        {
            iconType = value;
            if (Enum.IsDefined(typeof(Utility.Enum.IconType), iconType))
            {
                if (CustomURLModel != null)
                {
                    CustomURLModel.Icon = (Utility.Enum.IconType)iconType;
                }
            }
            OnPropertyChanged("IconType");
            // IconPathVisibility is derived from this value, so it is re-announced here.
            OnPropertyChanged("IconPathVisibility");
        }
    }

    /// <summary>
    /// Pass-through to the model with no change notification, so a bound view is not told when this
    /// is set in code.
    /// </summary>
    public int Position
    {
        get { return CustomURLModel.Position;}
        set { CustomURLModel.Position = value;}
    }

    /// <summary>
    /// Same pattern as IconType: an undefined value stays in the field and does not reach the
    /// model's Type.
    /// </summary>
    public int URLType
    {
        get { return this._urlType; }
        set
        {
            this._urlType = value;
            if (Enum.IsDefined(typeof(URLType), _urlType))
            {
                if (CustomURLModel != null)
                {
                    CustomURLModel.Type = (URLType)_urlType;
                }
            }

            OnPropertyChanged("URLType");
        }
    }

    public string URL
    {
        get { return this.CustomURLModel.URL; }
        set
        {
            CustomURLModel.URL = value;
            OnPropertyChanged("URL");
        }
    }

    public bool IsIdleTimeoutWebsite
    {
        get { return this.CustomURLModel.IsIdleTimeoutWebsite; }
        set { this.CustomURLModel.IsIdleTimeoutWebsite = value; }
    }

    public string IconPath
    {
        get { return this.CustomURLModel.IconPath; }
        set
        {
            CustomURLModel.IconPath = value;
            OnPropertyChanged("IconPath");
        }
    }

    public string Password
    {
        get { return _password; }
        set
        {
            _password = value;
            OnPropertyChanged("Password");
        }
    }

    /// <summary>
    /// The icon path box is shown only when IconType is 2.
    /// </summary>
    public Visibility IconPathVisibility { get { if (IconType == 2) return Visibility.Visible; else return Visibility.Collapsed; } }

    public string DisplayName
    {
        get { return this.CustomURLModel.Name; }
        set
        {
            CustomURLModel.Name = value;
            OnPropertyChanged("DisplayName");
        }
    }

    /// <summary>
    /// The two scope checkboxes disable each other: each setter below re-announces the other's
    /// Enable property, so while one is checked the other can't be toggled.
    /// </summary>
    public bool AllowSubdomainsEnable { get { return !AllowOnlyThis; } }

    public bool AllowSubdomains
    {
        get { return CustomURLModel.AllowSubDomains; }
        set
        {
            CustomURLModel.AllowSubDomains = value;
            OnPropertyChanged("AllowSubdomains");
            OnPropertyChanged("AllowOnlyThisEnable");
        }
    }

    public bool AllowOnlyThisEnable { get { return !AllowSubdomains; } }

    public bool AllowOnlyThis
    {
        get { return CustomURLModel.AllowOnlyThis; }
        set
        {
            CustomURLModel.AllowOnlyThis = value;
            OnPropertyChanged("AllowOnlyThis");
            OnPropertyChanged("AllowSubdomainsEnable");
        }
    }

    public bool StartingURL
    {
        get { return CustomURLModel.StartingURL; }
        set
        {
            CustomURLModel.StartingURL = value;
            OnPropertyChanged("StartingURL");
        }
    }

    public bool HideURL
    {
        get { return CustomURLModel.HideURL; }
        set
        {
            CustomURLModel.HideURL = value;
            OnPropertyChanged("HideURL");
        }
    }

    public bool ErrorRedirection
    {
        get { return CustomURLModel.ErrorRedirection; }
        set
        {
            CustomURLModel.ErrorRedirection = value;
            OnPropertyChanged("ErrorRedirection");
        }
    }

    #endregion

    #region Commands

    #region File Protocol Selected

    private RelayCommand fileProtocolSelected;
    public ICommand FileProtocolSelected
    {
        get
        {
            if (fileProtocolSelected == null)
            {
                fileProtocolSelected = new RelayCommand(FileProtocolSelectedClick);
            }
            return fileProtocolSelected;
        }
    }

    private void FileProtocolSelectedClick(object obj)
    {
        OpenFileDialog ofd;
        bool? result;

        try
        {
            ofd = new OpenFileDialog();
            ofd.Filter = "File (*.*)|*.*";
            ofd.InitialDirectory = MyConstants.SURELOCK_FOLDER_PATH;
            // Keeps a shortcut file itself as the selection instead of resolving it to its target.
            ofd.DereferenceLinks = false;

            result = ofd.ShowDialog();

            // ShowDialog returns false or null when the dialog is dismissed; only a confirmed
            // choice changes the entry.
            if (result.HasValue && result.Value == true)
            {
                // The full path becomes the URL, the bare file name the display name, and the
                // entry is marked as a file link.
                URL = ofd.FileName;
                DisplayName = ofd.SafeFileName;
                URLType = (int)Utility.Model.URLType.FILE;
            }
        }
        catch (Exception ex)
        {
            // Dialog failures are logged and swallowed; the entry keeps its previous values.
            Logger.LogException(ex);
        }
    }
    #endregion

    #region CustomIconSelected
    private RelayCommand customIconSelected;
    public ICommand CustomIconSelected
    {
        get
        {
            if (customIconSelected == null)
            {
                customIconSelected = new RelayCommand((e) => this.CustomIconSelectedClick());
            }
            return customIconSelected;
        }
    }

    private void CustomIconSelectedClick()
    {
        OpenFileDialog ofd;
        bool? result;
        try
        {
            ofd = new OpenFileDialog();
            ofd.Filter = "Custom Website Icon (PNG/BMP)|*.png;*.bmp";
            ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

            result = ofd.ShowDialog();

            if (result.HasValue && result.Value == true)
            {
                // The path is set before IconType so the icon path box, shown by IconType's change
                // notification, already holds the chosen file.
                IconPath = ofd.FileName;
                IconType = (int)Utility.Enum.IconType.Custom;
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }

    }
    #endregion

    #region Add
    private RelayCommand add;
    public ICommand Add
    {
        get
        {
            if (add == null)
            {
                add = new RelayCommand((e) => this.AddClick());
            }
            return add;
        }
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure with a message box, leaving
    /// IsValid unchanged and the dialog open. Only when all pass does it fill in a blank name,
    /// store the encrypted password, set IsValid and fire completion.
    /// </summary>
    private void AddClick()
    {
        String[] tokens;
        try
        {

            if (String.IsNullOrWhiteSpace(URL))
            {
                MessageBox.Show("Website URL cannot be left blank.", "SureLock Settings", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (URL.Equals("http://", StringComparison.InvariantCultureIgnoreCase))
            {
                MessageBox.Show("Website URL is invalid", "SureLock Settings", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // A custom icon must point to an existing file; other icon types skip this check.
            if (IconType == (int)Utility.Enum.IconType.Custom)
            {
                if (File.Exists(IconPath) == false)
                {
                    MessageBox.Show("Please specify a valid path for the icon", "SureLock Settings", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            if (String.IsNullOrWhiteSpace(DisplayName))
            {
                tokens = URL.Split('.');

                if (tokens.Length > 0)
                {
                    if (URL.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase) && tokens.Length >= 2)
                        DisplayName = tokens[1];
                    else
                        DisplayName = tokens[0];
                }

            }

            // A blank password leaves the model's Password as it is.
            if (!String.IsNullOrWhiteSpace(Password))
            {
                CustomURLModel.Password = MD5.EncryptString(Password , MyConstants.File_Encryption_Key);
            }

            // Set before completion is raised so the subscriber can tell Add from Cancel.
            this.IsValid = true;
            RaiseCompleted();
        }
        catch (Exception ex)
        {
            // Any exception during these steps is logged and shown as a generic error; IsValid is
            // not set.
            Logger.LogException(ex);
            MessageBox.Show("Specify a valid value" , "SureLock Settings" , MessageBoxButton.OK , MessageBoxImage.Error);
        }
    }
    #endregion

    #region Cancel
    private RelayCommand cancel;
    public ICommand Cancel
    {
        get
        {
            if (cancel == null)
            {
                cancel = new RelayCommand((e) => this.CancelClick(e));
            }
            return cancel;
        }
    }
    /// <summary>
    /// Completes without setting IsValid, so the entry is not marked as accepted.
    /// </summary>
    private void CancelClick(object obj)
    {
        RaiseCompleted();
    }

    /// <summary>
    /// Does nothing when no handler is attached, and in that case the touch keyboard is not hidden
    /// either.
    /// </summary>
    public void RaiseCompleted()
    {
        if (OnDataReady != null)
        {
            OnDataReady(this, null);
            WindowManager.HideTouchKeyboard();
        }
    }
    #endregion

    #endregion


}
