using System;
using System.Windows;
using System.Windows.Input;
using Utility.Common;

/// <summary>
/// Dialog for editing the browser's maximum tab count. The value is kept as text so the view can
/// bind it to a text box.
/// </summary>
public sealed class MaxTabsViewModel : ViewModelBase
{
    #region private variables

    /// <summary>
    ///     Completed callback
    /// </summary>
    private EventHandler<EventArgs> _openSettingsCallback;
    #endregion

    #region properties

    /// <summary>
    ///     Completed handler
    /// </summary>
    /// <param name="listener"></param>
    public void AddCompleted(EventHandler<EventArgs> listener)
    {
        _openSettingsCallback += listener;
    }

    /// <summary>
    ///     Completed handler
    /// </summary>
    /// <param name="listener"></param>
    public void RemoveCompleted(EventHandler<EventArgs> listener)
    {
        _openSettingsCallback -= listener;
    }

    /// <summary>
    /// Maximum number of tabs
    /// </summary>
    private String _maximumTabs;
    public String MaximumNumberOfTabs
    {
        get
        {
            return _maximumTabs;
        }
        set
        {
            _maximumTabs = value;
            OnPropertyChanged("MaximumNumberOfTabs");
        }
    }


    #endregion

    #region Icommands

    /// <summary>
    /// OK button clicked ICommand
    /// </summary>
    private RelayCommand _okClicked;

    public ICommand OK
    {
        get
        {
            if (_okClicked == null)
                _okClicked = new RelayCommand(
                          pi => OKClickedMethod(pi)
                     );

            return _okClicked;
        }
    }

    private void OKClickedMethod(Object parameter)
    {
        ClickOk();
    }

    /// <summary>
    /// Cancel ICommand
    /// </summary>
    private RelayCommand _cancelClicked;

    public ICommand Cancel
    {
        get
        {
            if (_cancelClicked == null)
                _cancelClicked = new RelayCommand(
                          pi => CancelClickedMethod(pi)
                    );

            return _cancelClicked;
        }
    }

    private void CancelClickedMethod(Object parameter)
    {
        ClickCancel();
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="rootModel"></param>
    public MaxTabsViewModel(SureLockWin8.Model.RootModel rootModel)
    {
        this.rootModel = rootModel;
        var tabsNumber = rootModel.browserSettings.DisplaySettingsModel.NumberOfTabs;
        // The text is parsed again only on OK. Until then any text the user types is held as is.
        this.MaximumNumberOfTabs = tabsNumber.ToString();
    }

    #endregion


    private void ClickOk()
    {
        try
        {
            // int.Parse throws on null, non-numeric or out-of-range text, such as "abc" or
            // "99999999999". The catch below shows the same warning as a rejected number.
            int num = int.Parse(MaximumNumberOfTabs);
            // Only 1..8 is accepted, so "0" and "9" are rejected. On rejection the dialog stays
            // open and the model is left unchanged.
            if (num > 0 && num < 9)
            {
                // This updates the in-memory model only. Nothing is written to file here.
                rootModel.browserSettings.DisplaySettingsModel.NumberOfTabs = num;
                ClickCancel();
            }
            else
            {
                MessageBox.Show(Universal.INVALID_VALUE, Universal.WARNING, MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }
        catch (Exception)
        {
            MessageBox.Show(Universal.INVALID_VALUE, Universal.WARNING, MessageBoxButton.OK,
                            MessageBoxImage.Error);
        }
    }

    /// <summary>
    /// OK and Cancel share this closing path: hide the touch keyboard, then notify listeners with
    /// null EventArgs.
    /// </summary>
    private void ClickCancel()
    {
        WindowManager.HideTouchKeyboard();
        if (_openSettingsCallback != null)
            _openSettingsCallback(this, null);
    }
}
