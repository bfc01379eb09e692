/*
 * Backs a dialog that builds a single KeyboardFilteringModel, created in the constructor together
 * with the list of known keys. The modifier and key properties write straight into the model's
 * fields. Add takes its scan code either from a custom name and hex code or from the matching
 * entry in the key list, then raises the close handlers. Cancel clears the model before raising
 * the same handlers. A caller reading GetFilterModel after close therefore gets a filled model
 * after Add and null after Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Utility.Common;
using Utility.Model;
using SureLockWin8.Model;
using SureLockWin8.ViewModel;

internal sealed class KeyboardFilterViewModel2 : ViewModelBase, IViewModel
{
    #region Local_Variable
    /// <summary>
    /// Raised by both Add (on success) and Cancel, with null event args; callers tell the two apart
    /// through GetFilterModel.
    /// </summary>
    private EventHandler<EventArgs>             _closeHandlers;
    private KeyboardFilteringModel              _keyboardFilterModel = null;
    private String _scanCode;
    private ICommand _add;
    private ICommand        _cancel;

    private string _customKeyCodeName=null;
    /// <summary>
    /// The existing-key option starts selected and the custom option starts unselected.
    /// </summary>
    private bool _existingKeyRadioButton=true;
    private bool _customKeyCodeRadioButton;
    private List<KeyNodeModel> _listOfKeys = new List<KeyNodeModel>();
    #endregion

    #region Constructor
    public KeyboardFilterViewModel2(RootModel model)
    {
        rootModel = model;
        _keyboardFilterModel = new KeyboardFilteringModel();
        // Loads the key list during construction, so the lookup in Add_Execute has entries before
        // the dialog is shown.
        LoadKeys();
    }
    #endregion

    #region KeyboardFilteringViewModel_Externally_Accessible_Functions
    //  This function returns current keyboard filter model
    public KeyboardFilteringModel GetFilterModel()
    {
        // Returns null once Cancel has run.
        return keyboardFilterModel;
    }
    #endregion


    #region Events
    #region RequestClose
    public void AddChanged(EventHandler<EventArgs> value)
    {
        _closeHandlers += value;
    }

    public void RemoveChanged(EventHandler<EventArgs> value)
    {
        _closeHandlers -= value;
    }
    #endregion
    #endregion

    #region Property
    #region keyboardFilterModel
    public KeyboardFilteringModel keyboardFilterModel
    {
        get { return this._keyboardFilterModel; }
        set
        {
            // Raises no change notification; Cancel_Execute uses it to discard the model.
            _keyboardFilterModel = value;
        }
    }
    #endregion

    #region SelectedType
    public int SelectedType
    {
        get
        {
            return keyboardFilterModel.SelectedType;
        }
        set
        {
            keyboardFilterModel.SelectedType = value;
            OnPropertyChanged("Text");
        }
    }
    #endregion

    #region Key
    public string Key
    {
        get
        {
            return keyboardFilterModel.Key;
        }
        // Passes the model's Key field by ref, so the bound value is stored directly in the model
        // rather than in a copy.
        set { this.SetProperty("Key", ref keyboardFilterModel.Key, value); }
    }
    #endregion

    #region scanCode
    public string scanCode
    {
        get { return this._scanCode; }
        set
        {
            _scanCode = value;
            OnPropertyChanged("scanCode");
        }
    }
    #endregion

    #region Ctrl
    public bool Ctrl
    {
        get
        {
            return keyboardFilterModel.Ctrl;
        }
        set { this.SetProperty("Ctrl", ref keyboardFilterModel.Ctrl, value); }
    }
    #endregion

    #region Alt
    public bool Alt
    {
        get
        {
            return keyboardFilterModel.Alt;
        }
        set { this.SetProperty("Alt", ref keyboardFilterModel.Alt, value); }
    }
    #endregion

    #region Shift
    public bool Shift
    {
        get
        {
            return keyboardFilterModel.Shift;
        }
        set { this.SetProperty("Shift", ref keyboardFilterModel.Shift, value); }
    }
    #endregion

    #region Windows
    public bool Windows
    {
        get
        {
            return keyboardFilterModel.Win;
        }
        set { this.SetProperty("Windows", ref keyboardFilterModel.Win, value); }
    }
    #endregion

    #region Add
    public ICommand Add
    {
        get
        {
            if (_add == null)
            {
                _add = new RelayCommand((obj) => Add_Execute());
            }

            return _add;
        }
    }

    private void Add_Execute()
    {            
        try
        {
            // Only the custom radio flag is tested. Any state other than true takes the lookup
            // path, whatever existingKeyRadioButton holds.
            if (customKeyCodeRadioButton == true)
            {
                this.keyboardFilterModel.isCustomCode = true;
                this.keyboardFilterModel.Key = customKeyCodeName.Trim();
                // A hex value above 65535 makes Convert.ToUInt16 throw an OverflowException, which
                // the catch below reports as an invalid hex number.
                this.keyboardFilterModel.scanCode = Convert.ToUInt16(AppHelpers.ParseHexToDecimal(scanCode));
            }
            else
            {
                this.keyboardFilterModel.isCustomCode = false;
                // Linear search where the first key equal to the model's Key wins. With no match,
                // scanCode keeps whatever the model already held.
                for (int index = 0; index < listOfKeys.Count; index++)
                {
                    if (this.keyboardFilterModel.Key.Equals(listOfKeys[index].Key))
                    {
                        this.keyboardFilterModel.scanCode = listOfKeys[index].scanCode;
                        break;
                    }
                }
            }
            // Reached only when the branch above finished without throwing, so a failed entry
            // leaves the dialog open.
            if (_closeHandlers != null)
                _closeHandlers(this, null);
        }
        // invalid format of hexaDecimal number exception.
        catch (Exception)
        {
            MessageBox.Show(Res.getAppResString("SLP_DLG_Enter_Valid_Hexadecimal_Number"), Res.getAppResString("SLP_DLG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);                
        }
    }
    #endregion

    #region Cancel
    public ICommand Cancel
    {
        get
        {
            if (_cancel == null)
            {
                _cancel = new RelayCommand((obj) => Cancel_Execute());
            }

            return _cancel;
        }
    }

    private void Cancel_Execute()
    {
        // Cleared before the handlers run, so they observe the cancelled state.
        keyboardFilterModel = null;
        if (_closeHandlers != null)
            _closeHandlers(this, null);
    }
    #endregion
    
    #region customScanCodeName
    public string customKeyCodeName
    {
        get { return this._customKeyCodeName; }
        set
        {
            _customKeyCodeName = value;
            OnPropertyChanged("customKeyCodeName");
        }
    }
    #endregion

    #region LoadKeys
    public void LoadKeys()
    {
        // Replaces the whole list through the property, so bound views are notified.
        listOfKeys = Utility.Utils.GetKeysList();                       
    }
    #endregion                

    #region existingKeyRadioButton
    public bool existingKeyRadioButton
    {
        get { return this._existingKeyRadioButton; }
        set
        {
            _existingKeyRadioButton = value;
            OnPropertyChanged("existingKeyRadioButton");
        }
    }
    #endregion

    #region customKeyCodeRadioButton
    public bool customKeyCodeRadioButton
    {
        get { return this._customKeyCodeRadioButton; }
        set
        {
            _customKeyCodeRadioButton = value;
            OnPropertyChanged("customKeyCodeRadioButton");
            // Opens the touch keyboard only when the custom option is switched on; switching it
            // off does not close the keyboard.
            if (value)
            {
                WindowManager.LaunchTouchKeyboard(this.rootModel); 
            }
        }
    }
    #endregion

    #region listOfKeys
    public List<KeyNodeModel> listOfKeys
    {
        get { return this._listOfKeys; }
        set
        {
            _listOfKeys = value;
            OnPropertyChanged("listOfKeys");
        }
    }
    #endregion

    #endregion
}
