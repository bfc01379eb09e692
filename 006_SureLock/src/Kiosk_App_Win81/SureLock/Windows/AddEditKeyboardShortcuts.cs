/*
 * Backs the dialog that adds or edits one keyboard shortcut, held in a KeyboardShortcutModel. The
 * user picks either a key from KeysList or a custom key given as a name plus a hex scan code.
 * Either way the user also picks a modifier and an application from AllowedApplications, which is
 * stored as its index in that collection. The editing constructor copies the model into the bound
 * properties through update(). The Add command validates those properties, writes them back into
 * the same model and raises Closed, while Cancel sets the model to null first, so
 * GetKeyboardShortcut afterwards returns either the filled model or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using Utility.Common;
using Utility.Enum;
using Utility.Model;
using SureLockWin8.Model;
using System.Windows;
using System.Windows.Threading;

public sealed class KeyboardShortcutEditViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// Raised by closeWindow with null as its EventArgs, on save and on cancel alike.
    /// </summary>
    public event EventHandler<EventArgs> Closed;
    /// <summary>
    /// Chooses the Add or Save caption and makes SelectedIndex return 0; only the editing
    /// constructor clears it.
    /// </summary>
    public bool IsNewShortcut = true;

    public KeyboardShortcutModel GetKeyboardShortcut()
    {
        return keyShortcutModel;
    }

    private KeyboardShortcutModel keyShortcutModel
    {
        get;
        set;
    }

    /// <summary>
    /// Constructor for new keyboard shortcut
    /// </summary>
    public KeyboardShortcutEditViewModel(RootModel parent, bool createNew = true)
    {
        // rootModel has to be set before anything reads AllowedApplications, which goes through
        // it.
        this.rootModel = parent;
        this.populateKeyLists();

        // The editing constructor passes false so that no throwaway model is created before it
        // assigns the one being edited.
        if (createNew)
        {
            keyShortcutModel = new KeyboardShortcutModel();
        }
    }

    /// <summary>
    /// For editing existing keyboard shortcut
    /// </summary>
    public KeyboardShortcutEditViewModel(RootModel parentWindow, KeyboardShortcutModel val) : this(parentWindow, false)
    {
        this.keyShortcutModel = val;
        this.IsNewShortcut = false;
        // update runs last because it reads keyShortcutModel and AllowedApplications, both of
        // which must already be in place.
        this.update();
    }

    #region Private methods
    
    private void update()
    {
        // Setting this property also opens the touch keyboard when the shortcut uses a custom
        // code.
        this.customKeyCodeRadioButton = this.keyShortcutModel.CustomCode;
        // ElementAtOrDefault yields null for an index outside the collection, for example -1 or an
        // app no longer in the list, which leaves the app unset so that isValid rejects a save
        // until one is picked.
        ApplicationSettingsModel app = this.AllowedApplications.ElementAtOrDefault(this.keyShortcutModel.Application);           

        if (customKeyCodeRadioButton)
        {                
            this.CustomKeyApp = app;
            this.CustomKeyModifier = keyShortcutModel.KeyboardModifier;
            // The stored number is shown as a hex literal, the form that addEditShortcuts parses
            // back.
            this.ScanCode = AppHelpers.ToHexLiteral(keyShortcutModel.ScanCode.ToString());
            this.customKeyCodeName = keyShortcutModel.Key;
        }
        else
        {
            // In this mode the chosen key is not restored here; the view gets its position through
            // SelectedIndex.
            this.ExistingKeyApp = app;
            this.ExistingKeyModifier = keyShortcutModel.KeyboardModifier;
        }
    }


    /// <summary>
    /// Populates KeysList for existing keys combobox
    /// </summary>
    private void populateKeyLists()
    {
           this.KeysList = Utility.Utils.GetKeysList();
    }

    private bool isValid(out string message)
    {
        bool ret = false;
        message = string.Empty;
        ret = true;
        if(customKeyCodeRadioButton)
        {
            // Custom mode needs a scan code, a key name and an app; existing-key mode needs only
            // the app, so a missing SelectedKey still passes.
            ret = (!string.IsNullOrWhiteSpace(this.ScanCode) && !string.IsNullOrWhiteSpace(this.customKeyCodeName)  && this.CustomKeyApp != null);
        }
        else
        {
            ret = this.ExistingKeyApp != null;
        }
        if(!ret)
        {
            message = Strings.kAllFieldsRequiredStr;
        }
        return ret;
    }

    private void addEditShortcuts()
    {
        string message = string.Empty;
        try
        {
            if(this.isValid(out message))
            {
                keyShortcutModel.CustomCode = this.customKeyCodeRadioButton;
                // The app is kept as its position in AllowedApplications, with its label copied
                // alongside into ApplicationProp.
                keyShortcutModel.Application = this.customKeyCodeRadioButton ? AllowedApplications.IndexOf(this.CustomKeyApp) : this.AllowedApplications.IndexOf(ExistingKeyApp);
                keyShortcutModel.KeyboardModifier = this.customKeyCodeRadioButton ? this.CustomKeyModifier : this.ExistingKeyModifier;
                keyShortcutModel.ApplicationProp = this.customKeyCodeRadioButton ? this.CustomKeyApp.Label : this.ExistingKeyApp.Label;
                if (customKeyCodeRadioButton)
                {
                    keyShortcutModel.Key = this.customKeyCodeName.Trim();
                    // Text that is not valid hex, or a value above 65535 for Convert.ToUInt16,
                    // throws here and is caught below, after the earlier fields have already been
                    // written and with the dialog still open.
                    keyShortcutModel.ScanCode = Convert.ToUInt16(AppHelpers.ParseHexToDecimal(this.ScanCode));
                }
                else
                {
                    // With no key selected, Key and ScanCode keep whatever the model already held.
                    if(this.SelectedKey != null)
                    {
                        keyShortcutModel.Key = this.SelectedKey.Key;                  
                        keyShortcutModel.ScanCode = this.SelectedKey.scanCode;
                    }
                }
            
                // Reached only when validation and parsing succeeded, so a failed save leaves the
                // dialog open.
                this.closeWindow();
            }
        }
        catch (Exception)//Invalid HexCode for ScanCode
        {
            // Any exception thrown in the try block, not only one from the scan code, is reported
            // with this message.
            message = Strings.kInvalidHexCodeForScanCodeStr;

        }
        // A message comes either from failed validation or from the catch; a successful save
        // leaves it empty and shows nothing.
        if (!string.IsNullOrWhiteSpace(message))
            System.Windows.MessageBox.Show(message, Strings.kSureLockErrorTitleStr , MessageBoxButton.OK, MessageBoxImage.Error);
    }

    private void cancel()
    {
        this.keyShortcutModel = null;
        this.closeWindow();
    }


    /// <summary>
    /// Closing Window
    /// </summary>
    private void closeWindow()
    {
        if (this.Closed != null)
        {
            this.Closed(this, null);
        }
        // Pairs with the keyboard that is launched when the custom-code option is turned on.
        WindowManager.HideTouchKeyboard();

    }
    #endregion


    #region Commands

    private void CancelClicked(object obj)
    {
        cancel();
    }

    private bool CheckIfKeyExisting(KeyNodeModel key)
    {
        // A key matches on either the same name or the same scan code, and SelectedIndex takes the
        // first match in KeysList.
        return key.Key.Equals(keyShortcutModel.Key) || key.scanCode == keyShortcutModel.ScanCode;            
    }

    private void AddClicked(object obj)
    {
        addEditShortcuts();
    }

    #endregion


    /// <summary>
    /// For custom and existing key radio button
    /// </summary>
    public bool customKeyCodeRadioButton
    {
        get { return customKeyCodeRadioButton_; }
        set
        {
            customKeyCodeRadioButton_ = value;
            OnPropertyChanged("customKeyCodeRadioButton");
            if (value)
            {
                // Turning the option off does not hide the keyboard; closeWindow does that.
                WindowManager.LaunchTouchKeyboard(rootModel);
            }
        }
    }

    public bool existingKeyRadioButton
    {
        get { return existingKeyRadioButton_; }
        set
        {
            existingKeyRadioButton_ = value;
            OnPropertyChanged("existingKeyRadioButton");
        }
    }

    /// <summary>
    /// List of modifiers
    /// </summary>
    public List<KeyboardModifiers> ModifiersList
    {
        get 
        {
            // A new list is built on every read.
            return new List<KeyboardModifiers>() { KeyboardModifiers.None, KeyboardModifiers.Alt, KeyboardModifiers.Control, KeyboardModifiers.Shift };
        }
    }

    /// <summary>
    /// Find Existing key Modifier
    /// </summary>
    public KeyboardModifiers ExistingKeyModifier
    {
        get { return existingKeyModifier; }
        set
        {
            existingKeyModifier = value;
            OnPropertyChanged("ExistingKeyModifier");
        }
    }

    /// <summary>
    /// Find Custom Key Modifier
    /// </summary>
    public KeyboardModifiers CustomKeyModifier
    {
        get { return customKeyModifier; }
        set
        {
            customKeyModifier = value;
            OnPropertyChanged("CustomKeyModifier");
        }
    }

    public List<KeyNodeModel> KeysList
    {
        get { return keysList; }
        set
        {
            keysList = value;
            OnPropertyChanged("KeysList");
        }
    }

    public ApplicationSettingsModel ExistingKeyApp
    {
        get { return existingKeyApp; }
        set
        {
            existingKeyApp = value;
            OnPropertyChanged("ExistingKeyApp");
        }
    }


    public ApplicationSettingsModel CustomKeyApp
    {
        get { return customKeyApp; }
        set
        {
            customKeyApp = value;
            OnPropertyChanged("CustomKeyApp");
        }
    }

    public ObservableCollection<ApplicationSettingsModel> AllowedApplications
    {
        get
        {
            return rootModel.allowedAppsModel.allowedapps;
        }
    }

    public int SelectedIndex
    {
        // New shortcuts start at the first key. When editing an existing-key shortcut, this is the
        // index of the first key that matches by name or scan code, or -1 when none matches. A
        // custom-code shortcut gets -1. The value is computed on each read and raises no change
        // notification.
        get
        {
            int index = -1;
            if (this.IsNewShortcut)
            {
                index = 0;
            }
            else
            {
                if (!this.customKeyCodeRadioButton)
                {
                    KeyNodeModel selectedKey = this.KeysList.Where(key => this.CheckIfKeyExisting(key)).FirstOrDefault();
                    index = this.KeysList.IndexOf(selectedKey);
                }
            }
            return index;
        }
       
    }
    

    public KeyNodeModel SelectedKey
    {
        get { return keySelected; }
        set
        {
            keySelected = value;
            OnPropertyChanged("SelectedKey");
        }
    }

    public string customKeyCodeName
    {
        get { return customKeyCodeName_; }
        set
        {
            customKeyCodeName_ = value;
            OnPropertyChanged("customKeyCodeName");
        }
    }

    public string ScanCode
    {
        get { return scanCode; }
        set
        {
            scanCode = value;
            OnPropertyChanged("ScanCode");
        }
    }

    public string ConfirmButtonText
    {
        // Add for a new shortcut, Save when editing.
        get { return this.IsNewShortcut ? Strings.kAddBtn : Strings.kSaveBtn; }
    }


    #region Commands

    public ICommand Cancel
    {
        get
        {
            // The command is created on first read and the same instance is returned afterwards.
            if (cancelClick == null)
                cancelClick = new RelayCommand(CancelClicked);
            return cancelClick;
        }
    }

    public ICommand Add
    {
        get
        {
            if (addClick == null)
                addClick = new RelayCommand(AddClicked);
            return addClick;
        }
    }

    #endregion        

    #region Private members
    /// <summary>
    /// Whether custom key radio button or existing key radiobutton is checked. 
    /// </summary>
    private bool customKeyCodeRadioButton_;
    /// <summary>
    /// Whether existing key radio button is checked or not. 
    /// </summary>
    private bool existingKeyRadioButton_ = true;

    private KeyboardModifiers existingKeyModifier;
    private KeyboardModifiers customKeyModifier;
    private List<KeyNodeModel> keysList = new List<KeyNodeModel>();
    private ApplicationSettingsModel existingKeyApp;
    private ApplicationSettingsModel customKeyApp;
    private KeyNodeModel keySelected;

    private string customKeyCodeName_;
    private string scanCode;

    private RelayCommand cancelClick;
    private RelayCommand addClick;
    #endregion

}
