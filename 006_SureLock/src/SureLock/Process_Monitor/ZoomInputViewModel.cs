using SureLockWin8.Model;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Utility.Common;
using Utility.Logger;

public sealed class ZoomInputViewModel : ViewModelBase
{
    #region Declarations

    /// <summary>
    /// Event raised when a valid zoom value has been applied
    /// </summary>
    public event EventHandler<EventArgs> Applied;

    /// <summary>
    /// Event raised when the input is cancelled
    /// </summary>
    public event EventHandler<EventArgs> CancelRequested;

    /// <summary>
    /// This varible holds custiom input text
    /// </summary>
    private string _customInputText;

    /// <summary>
    /// private variable for ok action
    /// This is for applying the zoom value
    /// </summary>
    private RelayCommand _okCommand;

    /// <summary>
    /// private variable for cancel action
    /// </summary>
    private RelayCommand _cancelCommand;

    #endregion


    #region Constructor

    /// <summary>
    /// This is a constructor which initializes the input
    /// with the current default zoom level
    /// </summary>
    public ZoomInputViewModel(RootModel rootSettings)
    {
        rootModel = rootSettings;
        int zoomValue = rootSettings.browserSettings.DisplaySettingsModel.DefaultZoomLevel;
        string inputValue = zoomValue.ToString();
        // The box starts with the current default zoom, so pressing OK without editing re-saves
        // the same value.
        CustomInputText = inputValue;
    }

    #endregion

    /// <summary>
    /// Property for getting custom input text
    /// </summary>
    public string CustomInputText
    {
        get
        {
            return _customInputText;
        }
        set 
        { 
            _customInputText = value;
            OnPropertyChanged("CustomInputText");
        }
    }

    /// <summary>
    /// private variable for ok command
    /// This is used for interacting with gui
    /// </summary>
    public ICommand OK
    {
        get
        {
            if (_okCommand == null)
            {
                _okCommand = new RelayCommand(d =>
                {
                    OkAction();
                });
            }
            return _okCommand;
        }
    }

    /// <summary>
    /// private variable for cancel command
    /// This is used for interacting with gui
    /// </summary>
    public ICommand Cancel
    {
        get
        {
            if (_cancelCommand == null)
            {
                // Cancel only raises CancelRequested. Nothing is written to the root model or
                // saved.
                _cancelCommand = new RelayCommand(OnCancel);
            }
            return _cancelCommand;
        }
    }

    /// <summary>
    /// Method for ok button action
    /// This validates the zoom value, stores it and saves the settings
    /// </summary>
    private void OkAction()
    {
        try
        {
            // int.Parse throws on empty, non-numeric or out-of-int text. The catch shows the same
            // message as an out-of-range value.
            int userZoomLevel = int.Parse(CustomInputText);
            // Both bounds are inclusive. A value outside them saves nothing and keeps the dialog
            // open.
            if ((userZoomLevel >= 10) && (userZoomLevel <= 1000))
            {
                rootModel.browserSettings.DisplaySettingsModel.DefaultZoomLevel = userZoomLevel;
                // The settings are saved before Applied is raised, so listeners see the persisted
                // value.
                AppHelpers.SaveModelToFile(rootModel, string.Empty, false);

                if (Applied != null)
                {
                    Applied(this, null);
                }
            }
            else
            {
                MessageBox.Show("Please enter valid zoom value from 10 to 1000", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        catch(Exception exp)
        {
            Logger.LogException(exp);
            MessageBox.Show("Please enter valid zoom value from 10 to 1000", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    /// <summary>
    /// Method for cancel
    /// This will invoke event only
    /// </summary>
    private void CancelAction()
    {
        if (CancelRequested != null)
        {
            CancelRequested(this, null);
        }
    }

    public string DialogTitle
    {
        get
        {
            return "Enter zoom value";
        }
    }

    private void OnCancel(object parameter)
    {
        CancelAction();
    }
}
