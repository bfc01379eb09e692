/*
 * Backs a taskbar colour picker. On construction it loads the available colour names and the
 * current taskbar colour from the root model. OK writes a non-blank choice back, saves the model
 * to file, hides the apps panel and fires the completion event, while Cancel only fires the event.
 * A blank choice shows an error and fires nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Utility.Common;
using Utility.Enum;
using Utility.Interfaces;

using SureLockWin8.Model;

public sealed class ColorPickerViewModel : ViewModelBase, IViewModel
{
    #region Delegates & Events

    /// <summary>
    /// Raised with null EventArgs by Close; handlers attach through the methods below.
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

    #region Privtae Members

    private ObservableCollection<string> _Colors = new ObservableCollection<string>();
    private string _CurrentColor;

    #endregion

    #region Constructor

    public ColorPickerViewModel(RootModel rootModel)
    {
        this.rootModel = rootModel;
        Initialize();
    }

    #endregion

    #region Public Members
    public ObservableCollection<string> Colors
    {
        get { return _Colors; }
        set
        {
            _Colors = value;
            OnPropertyChanged("Colors");
        }
    }

    #endregion

    #region Commands

    #region OK

    private RelayCommand m_OK;

    public ICommand OK
    {
        get
        {
            if (m_OK == null)
            {
                m_OK = new RelayCommand(OKClick);
            }

            return m_OK;
        }
    }

    #endregion

    #region Cancel

    private RelayCommand m_Cancel;

    public ICommand Cancel
    {
        get
        {
            if (m_Cancel == null)
            {
                m_Cancel = new RelayCommand(CancelClick);
            }

            return m_Cancel;
        }
    }

    #endregion
    #endregion

    #region Helpers
    private void Initialize()
    {
        Colors = AppHelpers.GetColorNames();
        // Starts from the saved colour, so OK without a change saves the same value again.
        CurrentColor = rootModel.ssModel.TaskbarColor;
    }

    public string CurrentColor
    {
        get { return _CurrentColor; }
        set
        {
            _CurrentColor = value;
            OnPropertyChanged("CurrentColor");
        }
    }

    private void OKClick(object obj)
    {
        if (!String.IsNullOrWhiteSpace(CurrentColor))
        {
            rootModel.ssModel.TaskbarColor = CurrentColor;
            // Saved before the panel is hidden and completion fires, so the new colour is on file
            // by the time subscribers run.
            AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
            WindowManager.HideAppsPanelAsync(rootModel);
            Close();
        }
        else
        {
            MessageBox.Show("Select a valid color from the list", "Tasbar Color", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private void CancelClick(object obj)
    {
        Close();
    }

    /// <summary>
    /// Does nothing when no handler is attached.
    /// </summary>
    private void Close()
    {
        if (OnDataReady != null)
        {
            OnDataReady(this, null);
        }
    }
    #endregion
}
