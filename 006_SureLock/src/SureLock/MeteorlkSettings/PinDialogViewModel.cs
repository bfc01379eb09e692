using System;
using System.Windows;
using System.Windows.Input;
using SureLockWin8.Model;
using Utility.Common;

/// <summary>
/// ViewModel class for the mobile pin dialog
/// </summary>
public sealed class PinDialogViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// pin entered event handlers
    /// </summary>
    private PinEnteredHandler pinEntered;

    /// <summary>
    /// Cancel event handlers
    /// </summary>
    private EventHandler<EventArgs> cancelled;

    /// <summary>
    /// Mobile pin
    /// </summary>
    private string mobilePin;

    /// <summary>
    /// OK Command
    /// </summary>
    private RelayCommand okCommand;

    /// <summary>
    /// Cancel Command
    /// </summary>
    private RelayCommand cancelCommand;

    /// <summary>
    /// number of tries left for pin based authentication
    /// </summary>
    private int triesLeft = 3;

    /// <summary>
    /// Initializes a new instance of the PinDialogViewModel class.
    /// </summary>
    /// <param name="model">Data Model Instance</param>
    public PinDialogViewModel(RootModel model)
    {
        // TriesLeft starts at 3 until Reset supplies a value.
        this.rootModel = model;
    }

    /// <summary>
    /// pin entered
    /// </summary>
    public delegate void PinEnteredHandler(string pin);

    /// <summary>
    /// Adds a pin entered event handler
    /// </summary>
    public void AddPinEntered(PinEnteredHandler handler)
    {
        this.pinEntered += handler;
    }

    /// <summary>
    /// Removes a pin entered event handler
    /// </summary>
    public void RemovePinEntered(PinEnteredHandler handler)
    {
        this.pinEntered -= handler;
    }

    /// <summary>
    /// Adds a cancel event handler
    /// </summary>
    public void AddCancelled(EventHandler<EventArgs> handler)
    {
        this.cancelled += handler;
    }

    /// <summary>
    /// Removes a cancel event handler
    /// </summary>
    public void RemoveCancelled(EventHandler<EventArgs> handler)
    {
        this.cancelled -= handler;
    }

    #region Public Properties

    /// <summary>
    /// Gets or sets Number of tries left before mobile pin based authenticaiton fails
    /// </summary>
    public int TriesLeft
    {
        get
        {
            return this.triesLeft;
        }

        set
        {
            this.triesLeft = value;
            this.OnPropertyChanged(StringTable.rq(-586911816));
        }
    }

    /// <summary>
    /// Gets or sets mobile pin
    /// </summary>
    public string MobilePin
    {
        get
        {
            return this.mobilePin;
        }

        set
        {
            this.mobilePin = value;
            this.OnPropertyChanged(StringTable.rq(-586911800));
        }
    }

    /// <summary>
    /// Gets OK command
    /// </summary>
    public ICommand OK
    {
        get
        {
            if (null == this.okCommand)
            {
                this.okCommand = new RelayCommand(this.OkCommandExecute);
            }

            return this.okCommand;
        }
    }

    /// <summary>
    /// Cancel command
    /// </summary>
    public ICommand Cancel
    {
        get
        {
            if (null == this.cancelCommand)
            {
                this.cancelCommand = new RelayCommand((object obj) =>
                {
                    this.RaiseCancelled();
                });
            }

            return this.cancelCommand;
        }
    }
    #endregion

    /// <summary>
    /// Raises the cancel event and hides the touch keyboard
    /// </summary>
    public void RaiseCancelled()
    {
        // The touch keyboard is hidden only when a cancel handler is attached.
        if (null != this.cancelled)
        {
            this.cancelled(this, null);
            WindowManager.HideTouchKeyboard();
        }
    }

    /// <summary>
    /// Method to handle changes of TriesLeft property
    /// </summary>
    internal void Reset(int errorCode)
    {
        // The passed value becomes TriesLeft as is, with no range check. The pin is cleared so the
        // next attempt starts empty.
        this.TriesLeft = errorCode;
        this.MobilePin = string.Empty;
    }

    /// <summary>
    /// OK Command Execute
    /// </summary>
    private void OkCommandExecute(object obj)
    {
        this.TriggerLoginWithPin();
    }

    /// <summary>
    /// Validate the pin and notify the listeners
    /// </summary>
    private void TriggerLoginWithPin()
    {
        // An empty or whitespace-only pin is rejected before any listener runs, and the dialog
        // stays open.
        if (string.IsNullOrWhiteSpace(this.MobilePin))
        {
            MessageBox.Show(StringTable.rq(-586911784), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }

        // This class never lowers TriesLeft itself. It changes only through Reset or the setter.
        if (null != this.pinEntered)
        {
            // The pin is passed as typed, without trimming, so "1234 " reaches listeners with its
            // trailing space.
            this.pinEntered(this.MobilePin);
        }
    }
}
