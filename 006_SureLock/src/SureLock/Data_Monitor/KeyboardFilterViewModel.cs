using SureLockWin8.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Utility;
using Utility.Common;
using Utility.Model;

/// <summary>
/// Keyboard Filter View Model class
/// This holds data of Keyboard Filter
/// This is used for binding data to keyboard filter view
/// </summary>
public sealed class KeyboardFilterViewModel : ViewModelBase, IViewModel
{
    #region Declarations

    /// <summary>
    /// Event raised when the view is closed
    /// after saving or cancelling
    /// </summary>
    public event EventHandler<EventArgs> Closed;

    /// <summary>
    /// private variable for keyboard filtering model
    /// This holds kepboard filtering data
    /// </summary>
    KeyboardFilteringModel _keyboardFilterModel;
    

    /// <summary>
    /// private variable for Key
    /// </summary>
    private string _key;

    /// <summary>
    /// private variable for Selected Type of Key
    /// </summary>
    private int _selectedType;

    /// <summary>
    /// private variable for Scan Code
    /// </summary>
    private string _scanCode;

    /// <summary>
    /// private variable for custom key code name
    /// </summary>
    private string _customKeyCodeName;

    /// <summary>
    /// private variable for Ctrl key
    /// </summary>
    private bool _ctrl;

    /// <summary>
    /// private variable for Alt key
    /// </summary>
    private bool _alt;

    /// <summary>
    /// private variable for Shift key
    /// </summary>
    private bool _shift;

    /// <summary>
    /// private variable for Win key
    /// </summary>
    private bool _win;

    /// <summary>
    /// Edit Button action
    /// </summary>
    private RelayCommand _editCommand;

    /// <summary>
    /// private variable for existing key radiobutton
    /// </summary>
    private bool _existingKeyRadioButton;

    /// <summary>
    /// private variable for custom key code radiobutton
    /// </summary>
    private bool _customKeyCodeRadioButton;

    /// <summary>
    /// Cancel Button action
    /// </summary>
    private RelayCommand _cancelCommand;

    private List<KeyNodeModel> _listOfKeys = new List<KeyNodeModel>();
    #endregion

    #region Constructor

    /// <summary>
    /// Constructor for Keyboard Filtering view model
    /// This initialize variables
    /// </summary>
    /// <param name="rootModel"></param>
    /// <param name="keyboardFilterModel"></param>
    /// <param name="index"></param>
    public KeyboardFilterViewModel(RootModel rootModel, KeyboardFilteringModel keyboardFilterModel, int index)
    {
        this.rootModel = rootModel;
        this.keyboardFilterModel = keyboardFilterModel;
        // The index is written into the passed model, so the caller's object carries it even if
        // the edit is later cancelled. A null model throws here, before Initialize runs.
        this.keyboardFilterModel.index = index;
        Initialize();
    }

    #endregion

    #region Properties

    public KeyboardFilteringModel keyboardFilterModel
    {
        get
        {
            return _keyboardFilterModel;
        }

        set
        {
            _keyboardFilterModel = value;
        }
    }

    /// <summary>
    /// Initialize() method to initialize the data
    /// This loads the date for keyboard filtering
    /// i.e. key, ctrl, shift, alt, win options will be loaded from 
    /// existing details
    /// </summary>
    private void Initialize()
    {
        // Keys are loaded first so the list bound to the combo box is filled before Key is set
        // from the stored filter.
        LoadKeys();
        LoadKeyboardFilterData();
    }

    /// <summary>
    /// Method for loading keyboard filter data
    /// This will initialize the UI with existing data
    /// </summary>
    private void LoadKeyboardFilterData()
    {
        if (keyboardFilterModel != null)
        {
            SelectedType = keyboardFilterModel.SelectedType;
            // Setting this to true also opens the touch keyboard, so opening a filter that uses a
            // custom code launches it during load.
            customKeyCodeRadioButton = keyboardFilterModel.isCustomCode;

            Ctrl = keyboardFilterModel.Ctrl;
            Alt = keyboardFilterModel.Alt;
            Shift = keyboardFilterModel.Shift;
            Windows = keyboardFilterModel.Win;

            if (customKeyCodeRadioButton)
            {
                // The model keeps the scan code as a number. The view edits it as hex text, and
                // UpdateKeyboardFilterModel parses it back.
                scanCode = AppHelpers.ToHexLiteral(keyboardFilterModel.scanCode.ToString());
                existingKeyRadioButton = false;
                customKeyCodeName = keyboardFilterModel.Key;
            }
            else
            {
                Key = keyboardFilterModel.Key;
                existingKeyRadioButton = true;
            }
        }
    }
    
    /// <summary>
    /// Method for getting keyboard filter data
    /// This will fetch the data for the existing keyboard filteir
    /// </summary>
    /// <returns></returns>
    public KeyboardFilteringModel GetKeyboardFilterModel()
    {
        return keyboardFilterModel;
    }


    /// <summary>
    /// Key property
    /// this is used for binding key
    /// </summary>
    public string Key
    {
        get
        {
            // In custom code mode this returns null even though _key keeps its value, so switching
            // back to an existing key shows the earlier choice again.
            if (!customKeyCodeRadioButton)
            {
                return _key;
            }
            return null;
        }
        set { SetProperty("Key", ref _key, value); }
    }

    /// <summary>
    /// Selected Type property
    /// this is used for binding SelectedType
    /// </summary>
    public int SelectedType
    {
        get
        {
            return _selectedType;
        }
        set
        {
            _selectedType = value;
            OnPropertyChanged("SelectedType");
        }
    }

    /// <summary>
    /// Scan Code property
    /// this is used for binding scanCode
    /// </summary>
    public string scanCode
    {
        get
        {
            return _scanCode;
        }
        set
        {
            _scanCode = value;
            OnPropertyChanged("scanCode");
        }
    }

    /// <summary>
    /// CustomKey Code property
    /// this is used for binding CustomKeyCode
    /// </summary>
    public string customKeyCodeName
    {
        get
        {
            return _customKeyCodeName;
        }
        set
        {
            _customKeyCodeName = value;
            OnPropertyChanged("customKeyCodeName");
        }
    }

    /// <summary>
    /// Property for Ctrl
    /// this is used for binding Ctrl or not
    /// </summary>
    public bool Ctrl
    {
        get
        {
            return _ctrl;
        }
        set { SetProperty("Ctrl", ref _ctrl, value); }
    }

    /// <summary>
    /// Property for Alt
    /// this is used for binding Alt dependency
    /// </summary>
    public bool Alt
    {
        get
        {
            return _alt;
        }
        set { SetProperty("Alt", ref _alt, value); }
    }

    /// <summary>
    /// Property for Shift
    /// this is used for binding shift dependency
    /// </summary>
    public bool Shift
    {
        get
        {
            return _shift;
        }
        set { SetProperty("Shift", ref _shift, value); }
    }

    /// <summary>
    /// Property for Win
    /// this is used for binding win dependency
    /// </summary>
    public bool Windows
    {
        get
        {
            return _win;
        }
        set { SetProperty("Windows", ref _win, value); }
    }
    #endregion

    #region Edit Command

    /// <summary>
    /// Edit command action
    /// This will do interaction between GUI and View Model
    /// </summary>
    public ICommand Edit
    {
        get
        {
            if (_editCommand == null)
            {
                _editCommand = new RelayCommand(d =>
                {
                    EditAction();
                });
            }

            return _editCommand;
        }
    }

    /// <summary>
    /// Property for existing key radio button
    /// this is used for binding radio button
    /// </summary>
    public bool existingKeyRadioButton 
    {
        get
        {
            return _existingKeyRadioButton;
        }
        set 
        { 
            _existingKeyRadioButton = value;
            OnPropertyChanged("existingKeyRadioButton");
        }
    }

    /// <summary>
    /// Property for custom key code radio button
    /// this is used for binding radio button
    /// </summary>
    public bool customKeyCodeRadioButton 
    {
        get
        {
            return _customKeyCodeRadioButton;
        }
        set 
        { 
            _customKeyCodeRadioButton = value;
            OnPropertyChanged("customKeyCodeRadioButton");

            if (value == true)
            {
                // This runs on every assignment of true, including the one made while loading
                // existing data.
                WindowManager.LaunchTouchKeyboard(rootModel);
            }
        }
    }

    /// <summary>
    /// Method for updating the keyboard filtering data
    /// from the values entered in the view
    /// </summary>
    private void UpdateKeyboardFilterModel()
    {
        // Trim on a null field throws. EditAction catches it, shows the error and leaves the view
        // open. Fields assigned before a throw stay changed on the model.
        keyboardFilterModel.Key = customKeyCodeRadioButton ? customKeyCodeName.Trim() : Key.Trim();
        keyboardFilterModel.isCustomCode = customKeyCodeRadioButton;
        keyboardFilterModel.Ctrl = Ctrl;
        keyboardFilterModel.Alt = Alt;
        keyboardFilterModel.Shift = Shift;
        keyboardFilterModel.Win = Windows;
        keyboardFilterModel.SelectedType = SelectedType;

        if (customKeyCodeRadioButton)
        {
            // A parsed value outside 0 to 65535 makes Convert.ToUInt16 throw. EditAction catches
            // this after Key and the modifier flags have already been written.
            keyboardFilterModel.scanCode = Convert.ToUInt16(AppHelpers.ParseHexToDecimal(scanCode));
        }
        else
        {
            // The match is an exact, case-sensitive string comparison on the trimmed key, and the
            // first match wins. With no match, the model keeps its previous scan code.
            var filterOut = listOfKeys.Where(e => e.Key.Equals(keyboardFilterModel.Key)).FirstOrDefault();

            if (filterOut != null)
            {
                keyboardFilterModel.scanCode = filterOut.scanCode;
            }
        }
    }

    /// <summary>
    /// Method for Edit button action
    /// This will do saving of data
    /// This will update the keyboard filtering data
    /// </summary>
    private void EditAction()
    {
        try
        {
            // The model is updated before Closed is raised, so any exception skips Closed and the
            // view stays open.
            UpdateKeyboardFilterModel();

            if (Closed != null)
            {
                Closed(this, null);
            }
        }
        catch (Exception unknownException)
        {
            MessageBox.Show("Keyboard filtering edit action failed", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            Utility.Logger.Logger.LogException(unknownException);
        }
    }
    #endregion

    #region Cancel Command

    /// <summary>
    /// Cancel command action
    /// This will do interaction between GUI and View Model
    /// </summary>
    public ICommand Cancel
    {
        get
        {
            if (_cancelCommand == null)
            {
                _cancelCommand = new RelayCommand(d =>
                {
                    CancelAction();
                });
            }

            return _cancelCommand;
        }
    }
    
    /// <summary>
    /// Method for cancel button action
    /// This will close the view
    /// So any changes will be discarded
    /// </summary>
    private void CancelAction()
    {
        // A null model is the cancel signal: GetKeyboardFilterModel returns null afterwards, and
        // the caller can tell a cancel from a save.
        keyboardFilterModel = null;

        if (Closed != null)
        {
            Closed(this, null);
        }
    }
    #endregion

    #region list of keys

    /// <summary>
    /// To initialise list of keys
    /// </summary>
    public void LoadKeys()
    {
        listOfKeys = Utils.GetKeysList();
    }

    /// <summary>
    /// Keys list, for populating keys combobox
    /// </summary>
    public List<KeyNodeModel> listOfKeys
    {
        get
        {
            return _listOfKeys;
        }
        set
        {
            _listOfKeys = value;
            OnPropertyChanged("listOfKeys");
        }
    }
    #endregion
    
}
