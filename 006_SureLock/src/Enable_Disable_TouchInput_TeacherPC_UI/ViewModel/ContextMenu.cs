using System;
using System.Windows;
using System.Windows.Input;
using Utility.Common;
using Microsoft.Win32;

/// <summary>
/// View model for the power-options dialog. It preselects one of four actions, reports the chosen
/// one as an int through PowerChangedCallback on OK, and sizes itself from the primary screen.
/// </summary>
public sealed class PowerOptionsViewModel : ViewModelBase
{
    #region private variables

    /// <summary>
    /// Dialog closed callback
    /// </summary>
    private EventHandler<EventArgs> ContextMenuPageCallback;

    /// <summary>
    /// Receives the chosen action code (0 nothing, 1 sleep, 2 hibernate, 3 shutdown), the same
    /// codes ChooseMode reads.
    /// </summary>
    private IntHandler PowerChangedCallback;

    #endregion

    #region properties

    /// <summary>
    ///Wide mode button width
    /// </summary>
    private double _buttonWidth;
    public double ButtonWidth
    {
        get
        {
            return _buttonWidth;
        }
        set
        {
            _buttonWidth = value;
            OnPropertyChanged("ButtonWidth");
        }
    }

    /// <summary>
    /// Main view's width
    /// </summary>
    private double _viewWidth;
    public double ViewWidth
    {
        get
        {
            return _viewWidth;
        }
        set
        {
            _viewWidth = value;
            OnPropertyChanged("ViewWidth");
        }
    }

    /// <summary>
    /// Main view's height
    /// </summary>
    private double _viewHeight;
    public double ViewHeight
    {
        get
        {
            return _viewHeight;
        }
        set
        {
            _viewHeight = value;
            OnPropertyChanged("ViewHeight");
        }
    }

    /// <summary>
    /// Feature list's height
    /// </summary>
    private double _listHeight;
    public double ListHeight
    {
        get
        {
            return _listHeight;
        }
        set
        {
            _listHeight = value;
            OnPropertyChanged("ListHeight");
        }
    }

    /// <summary>
    /// Button margin
    /// </summary>
    private Thickness _buttonMargin;
    public Thickness ButtonMargin
    {
        get
        {
            return _buttonMargin;
        }
        set
        {
            _buttonMargin = value;
            OnPropertyChanged("ButtonMargin");
        }
    }

    /// <summary>
    /// Nothing option
    /// </summary>
    private bool _nothing;
    public bool Nothing
    {
        get
        {
            return _nothing;
        }
        set
        {
            _nothing = value;
            OnPropertyChanged("Nothing");
        }
    }

    /// <summary>
    /// Sleep option
    /// </summary>
    private bool _sleep;
    public bool Sleep
    {
        get
        {
            return _sleep;
        }
        set
        {
            _sleep = value;
            OnPropertyChanged("Sleep");
        }
    }

    /// <summary>
    /// Hibernate option
    /// </summary>
    private bool _hibernate;
    public bool Hibernate
    {
        get
        {
            return _hibernate;
        }
        set
        {
            _hibernate = value;
            OnPropertyChanged("Hibernate");
        }
    }

    /// <summary>
    /// Shutdown option
    /// </summary>
    private bool _shutdown;
    public bool Shutdown
    {
        get
        {
            return _shutdown;
        }
        set
        {
            _shutdown = value;
            OnPropertyChanged("Shutdown");
        }
    }

    /// <summary>
    /// Power off dialog title
    /// </summary>
    private String _title;
    public String Title
    {
        get
        {
            return _title;
        }
        set
        {
            _title = value;
            OnPropertyChanged("Title");
        }
    }

    #endregion

    #region Icommands

    /// <summary>
    /// Nothing radiobutton clicked ICommand
    /// </summary>
    private RelayCommand _nothingRadiobutton;

    public ICommand RadioButton_Nothing
    {
        get
        {
            if (_nothingRadiobutton == null)
                _nothingRadiobutton = new RelayCommand(
                          pi => NothingRadioButtonClickedMethod(pi)
                    );

            return _nothingRadiobutton;
        }
    }

    private void NothingRadioButtonClickedMethod(Object parameter)
    {
        OnNothingRadioButtonClick();
    }

    private void OnNothingRadioButtonClick()
    {
        // Only sets this flag and never clears the other three. OnPowerBroadcastCallback settles
        // any overlap by checking in a fixed order.
        Nothing = true;
    }

    /// <summary>
    /// Sleep radiobutton clicked ICommand
    /// </summary>
    private RelayCommand _sleepRadiobutton;

    public ICommand RadioButton_Sleep
    {
        get
        {
            if (_sleepRadiobutton == null)
                _sleepRadiobutton = new RelayCommand(
                          pi => SleepRadioButtonClickedMethod(pi)
                    );

            return _sleepRadiobutton;
        }
    }

    private void SleepRadioButtonClickedMethod(Object parameter)
    {
        OnSleepRadioButtonClick();
    }

    private void OnSleepRadioButtonClick()
    {
        Sleep = true;
    }

    /// <summary>
    /// Hibernate radiobutton clicked ICommand
    /// </summary>
    private RelayCommand _hibernateRadiobutton;

    public ICommand RadioButton_Hibernate
    {
        get
        {
            if (_hibernateRadiobutton == null)
                _hibernateRadiobutton = new RelayCommand(
                          pi => HibernateRadioButtonClickedMethod(pi)
                    );

            return _hibernateRadiobutton;
        }
    }

    private void HibernateRadioButtonClickedMethod(Object parameter)
    {
        OnHibernateRadioButtonClick();
    }

    private void OnHibernateRadioButtonClick()
    {
        Hibernate = true;
    }

    /// <summary>
    /// Shutdown radiobutton clicked ICommand
    /// </summary>
    private RelayCommand _shutdownRadiobutton;

    public ICommand RadioButton_Shutdown
    {
        get
        {
            if (_shutdownRadiobutton == null)
                _shutdownRadiobutton = new RelayCommand(
                          pi => ShutdownRadioButtonClickedMethod(pi)
                    );

            return _shutdownRadiobutton;
        }
    }

    private void ShutdownRadioButtonClickedMethod(Object parameter)
    {
        OnShutdownRadioButtonClick();
    }

    private void OnShutdownRadioButtonClick()
    {
        Shutdown = true;
    }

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

    #region events

    public void AddClosed(EventHandler<EventArgs> listener)
    {
        ContextMenuPageCallback += listener;
    }

    public void RemoveClosed(EventHandler<EventArgs> listener)
    {
        ContextMenuPageCallback -= listener;
    }

    // power off or sleep event Indicate SureLock platform that power feature has been changed
    public void AddChoiceSelected(IntHandler listener)
    {
        PowerChangedCallback += listener;
    }

    public void RemoveChoiceSelected(IntHandler listener)
    {
        PowerChangedCallback -= listener;
    }

    #endregion

    #region constructor

    /// <summary>
    /// The DisplaySettingsChanged subscription made here is removed only in ClickCancel.
    /// SystemEvents is static and keeps this instance alive until then, so every closing path must
    /// go through ClickCancel.
    /// </summary>
    public PowerOptionsViewModel(SureLockWin8.Model.RootModel rootModel, int action)
    {
         this.rootModel = rootModel;            
            ChooseMode(action);
            InitView();
            SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;
        
    }

    #endregion

    //Initialize the main view's size
    private void InitView()
    {
        // Layout is scaled from reference screens: 1366x768 in landscape and 768x1366 in portrait.
        // For example, a 1920x1080 landscape screen gives a view of about 1265 x 633.
        double screenHeight = SystemParameters.PrimaryScreenHeight;
        double screenWidth = SystemParameters.PrimaryScreenWidth;

        if (AppHelpers.IsLandscapeScreen())
        {
            // Wide mode
            ViewWidth = screenWidth * 900 / 1366;
            ViewHeight = screenHeight * 450 / 768;
        }
        else
        {
            // In portrait the width ratio uses 768 and the height ratio uses 1366. A 768x1366
            // screen gives exactly 600 x 450.
            ViewWidth = screenWidth * 600 / 768;
            ViewHeight = screenHeight * 450 / 1366;
        }

        // Children are sized relative to the view. The bottom margin is 1/90 of the height (5 at
        // 450), the button is 1/3 of the width and the list is 2/3 of the height.
        ButtonMargin = new Thickness(0, 0, 0, ViewHeight * 5 / 450);
        ButtonWidth = ViewWidth * 300 / 900;
        ListHeight = ViewHeight * 300 / 450;
    }

    /// <summary>
    /// Raised by SystemEvents when the resolution or orientation changes. Recomputing keeps the
    /// dialog in proportion to the new screen.
    /// </summary>
    private void DisplaySettingsChanged(object sender, EventArgs e)
    {
        InitView();
    }

    /// <summary>
    /// Choosen one option based on settings
    /// </summary>
    private void ChooseMode(int action)
    {
        // 0: nothing, 1: sleep, 2: hibernate, 3: shutdown           
        switch (action)
        {
            case 0:
                Nothing = true;
                break;

            case 1:
                Sleep = true;
                break;

            case 2:
                Hibernate = true;
                break;

            case 3:
                Shutdown = true;
                break;

            // Any code outside 0..3 falls back to Sleep. That matches the default choice of 1 in
            // OnPowerBroadcastCallback.
            default:
                Sleep = true;
                break;
        }

    }

    /// <summary>
    /// Click OK button
    /// </summary>
    private void ClickOk()
    {
        // The model is saved first. The choice is broadcast next, and the dialog closes last, so
        // listeners are notified before the close callback and the unsubscribe run.
        AppHelpers.SaveModelToFile(rootModel, String.Empty, false);
        OnPowerBroadcastCallback();
        ClickCancel();
    }

    /// <summary>
    /// Notify SureLock APP to broadcast Power event
    /// </summary>
    private void OnPowerBroadcastCallback()
    {
        if (PowerChangedCallback != null)
        {
            // Starts at 1 (sleep). If no flag is set, listeners receive sleep.
            int choice = 1;
            // The order decides when several flags are true. Nothing wins over Sleep, Sleep over
            // Hibernate, and Hibernate over Shutdown.
            if (Nothing)
            {
                choice = 0;
            }
            else if (Sleep)
            {
                choice = 1;
            }
            else if (Hibernate)
            {
                choice = 2;
            }
            else if (Shutdown)
            {
                choice = 3;
            }
            this.PowerChangedCallback(choice);
        }
    }

    /// <summary>
    /// Close the dialog
    /// </summary>
    private void ClickCancel()
    {
        // Close listeners receive null EventArgs. This method also runs at the end of ClickOk, so
        // both OK and Cancel detach from SystemEvents.
        if (ContextMenuPageCallback != null)
            this.ContextMenuPageCallback(this, null);
        SystemEvents.DisplaySettingsChanged -= DisplaySettingsChanged;
    }
}
