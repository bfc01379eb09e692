/*
 * Drives the dialog that unlocks a BitLocker-protected drive with a typed password. Depending on
 * AutoUnlock, the Unlock command calls AutoUnlockDrive or UnlockDrive on the Bitlocker object. A
 * result of 1 registers drive menu entries and raises Unlocked; any other result sets UnlockFailed
 * and shows the wrong-password indicator. Typing again through PasswordChanged hides the
 * indicator. Cancel raises the same Unlocked event, so the event alone does not tell success from
 * cancellation.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Utility.Common;
using BitlockerUtility;

#region BitlockerEditor
public sealed class BitlockerUnlockViewModel : ViewModelBase, IViewModel
{

    /// <summary>
    /// Raised when the drive is unlocked or the dialog is cancelled.
    /// </summary>
    private EventHandler<EventArgs> requestClose;
    public event EventHandler<EventArgs> Unlocked
    {
        add { requestClose += value; }
        remove { requestClose -= value; }
    }

    #region Fields

    Visibility _showWrongPassword = Visibility.Collapsed;
    /// <summary>
    /// Set once by the constructor; Title and OnUnlock read it.
    /// </summary>
    public Bitlocker Drive;
    String _unlockFailed;

    public string Title
    {
        get
        {
            // For example, a DriverLetter of E gives "E  Drive is BitLocker Protected", with the
            // two spaces kept from the format.
            const string _title = "{0}  Drive is BitLocker Protected";

            return string.Format(_title, Drive.DriverLetter);
        }
    }

    public Visibility WrongPassword
    {
        get { return _showWrongPassword; }
        set
        {
            _showWrongPassword = value;
            OnPropertyChanged("WrongPassword");
        }
    }

    public BitlockerUnlockViewModel(Bitlocker bitlocker)
    {
        this.Drive = bitlocker;
    }

    public String UnlockFailed
    {
        get { return _unlockFailed; }
        set
        {
            _unlockFailed = value;
            OnPropertyChanged("UnlockFailed");
        }
    }

    Boolean _autoUnlock;

    public Boolean AutoUnlock
    {
        get { return _autoUnlock; }
        set
        {
            _autoUnlock = value;
            OnPropertyChanged("AutoUnlock");
        }
    }



    private string _password = String.Empty;
    public string Password
    {
        get { return _password; }
        set
        {
            _password = value;
            OnPropertyChanged("Password");
        }
    }
    #endregion

    #region Command

    #region PasswordChanged
    /// <summary>
    /// PasswordChanged Command
    /// </summary>
    private RelayCommand _passwordChanged;
    public ICommand PasswordChanged
    {
        get
        {
            if (_passwordChanged == null)
            {
                _passwordChanged = new RelayCommand(param => this.OnPasswordChanged());
            }
            return _passwordChanged;
        }
    }


    void OnPasswordChanged()
    {
        // Only collapses the indicator; showing it again is left to a failed OnUnlock.
        if (this.WrongPassword == Visibility.Visible)
            this.WrongPassword = Visibility.Collapsed;

    }
    #endregion PasswordChanged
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

    /// <summary>
    /// Raises a change for UnlockFailed, not Password, so the view rereads the failure text.
    /// </summary>
    public void NotifyPasswordChanged()
    {
        OnPropertyChanged("UnlockFailed");
    }

    #region OnCancel
    /// <summary>
    /// Raises the Unlocked Event
    /// </summary>
    public void RaiseUnlocked()
    {
        // Passes null EventArgs; with no subscribers nothing happens.
        if (requestClose != null)
            requestClose(this, null);
    }


    private void OnCancel(object obj)
    {
        RaiseUnlocked();
    }
    #endregion OnCancel

    #endregion Cancel
    #region Unlock
    /// <summary>
    /// Unlock Command
    /// </summary>
    private RelayCommand _unlock;
    public ICommand Unlock
    {
        get
        {
            if (_unlock == null)
            {
                _unlock = new RelayCommand(param => this.OnUnlock());
            }
            return _unlock;
        }
    }
    #endregion Unlock


    void OnUnlock()
    {
        // With no Drive the command does nothing and no message appears.
        if (Drive != null)
        {
            int returnValue = 0;

            if (AutoUnlock)
                returnValue = Drive.AutoUnlockDrive(Password);
            else
                returnValue = Drive.UnlockDrive(Password);

            // 1 means unlocked. Menu entries are registered before Unlocked is raised, so handlers
            // see them already in place.
            if (returnValue == 1)
            {
                AppHelpers.RegisterDriveMenuEntries();
                this.RaiseUnlocked();
            }
            else
            {
                // 0 maps to BITLOCKER_FAILED; any other value that is not 1, such as -1, maps to
                // BITLOCKER_ALREADY_UNLOCKED.
                this.UnlockFailed = returnValue == 0 ? ApplicationConstants.BITLOCKER_FAILED : ApplicationConstants.BITLOCKER_ALREADY_UNLOCKED;
                this.WrongPassword = Visibility.Visible;
            }
        }
    }
    #endregion Command
}
#endregion BitlockerEditor
