using System;
using System.Windows;
using System.Windows.Input;
using Utility.Common;
using Utility.Logger;

/// <summary>
/// Password dialog. OK compares the entry with the expected password and sets a static flag either
/// way. Five quick clicks on the reset control open the passcode window when licensed.
/// </summary>
public sealed class PasswordViewModel2 : ViewModelBase, IViewModel
{
    #region private variables

    /// <summary>
    /// Completed callback
    /// </summary>
    private EventHandler<EventArgs> _UnlockApplicationCallback;

    /// <summary>
    /// Reset callback
    /// </summary>
    private EventHandler<EventArgs> _CloseModel;

    /// <summary>
    /// Unlocked callback
    /// </summary>
    private EventHandler<EventArgs> _LaunchAppCallback;

    /// <summary>
    /// Dismissed callback
    /// </summary>
    private EventHandler<EventArgs> _LaunchShortcutCallback;

    /// <summary>
    /// Password changed callback
    /// </summary>
    private EventHandler<EventArgs> _KeyboardOnlyCallback;

    /// <summary>
    /// Time of the last reset click
    /// </summary>
    private DateTime _resetClickTime;

    /// <summary>
    /// Number of quick reset clicks
    /// </summary>
    private int _resetClickCount;

    /// <summary>
    /// Entered password
    /// </summary>
    private String _password;

    /// <summary>
    /// Factory admin password (SureLockSettingsModel.Password); without a licence it is the admin password
    /// </summary>
    private static readonly String DEFAULT_PASSWORD = StringTable.rq(-586881247);

    #endregion

    /// <summary>
    /// Unlock window
    /// </summary>
    public App.Views.LockWindow Window;

    #region properties

    /// <summary>
    ///     Completed handler
    /// </summary>
    /// <param name="listener"></param>
    public void AddCompleted(EventHandler<EventArgs> listener)
    {
        _UnlockApplicationCallback += listener;
    }
    
    /// <summary>
    ///     Completed handler
    /// </summary>
    /// <param name="listener"></param>
    public void RemoveCompleted(EventHandler<EventArgs> listener)
    {
        _UnlockApplicationCallback -= listener;
    }

    /// <summary>
    ///     Reset handler
    /// </summary>
    /// <param name="listener"></param>
    public void AddReset(EventHandler<EventArgs> listener)
    {
        _CloseModel += listener;
    }

    /// <summary>
    ///     Reset handler
    /// </summary>
    /// <param name="listener"></param>
    public void RemoveReset(EventHandler<EventArgs> listener)
    {
        _CloseModel -= listener;
    }

    /// <summary>
    ///     Unlocked handler
    /// </summary>
    /// <param name="listener"></param>
    public void AddUnlocked(EventHandler<EventArgs> listener)
    {
        _LaunchAppCallback += listener;
    }

    /// <summary>
    ///     Unlocked handler
    /// </summary>
    /// <param name="listener"></param>
    public void RemoveUnlocked(EventHandler<EventArgs> listener)
    {
        _LaunchAppCallback -= listener;
    }

    /// <summary>
    ///     Dismissed handler
    /// </summary>
    /// <param name="listener"></param>
    public void AddDismissed(EventHandler<EventArgs> listener)
    {
        _LaunchShortcutCallback += listener;
    }

    /// <summary>
    ///     Dismissed handler
    /// </summary>
    /// <param name="listener"></param>
    public void RemoveDismissed(EventHandler<EventArgs> listener)
    {
        _LaunchShortcutCallback -= listener;
    }

    /// <summary>
    ///     Password changed handler
    /// </summary>
    /// <param name="listener"></param>
    public void AddPasswordChanged(EventHandler<EventArgs> listener)
    {
        _KeyboardOnlyCallback += listener;
    }

    /// <summary>
    ///     Password changed handler
    /// </summary>
    /// <param name="listener"></param>
    public void RemovePasswordChanged(EventHandler<EventArgs> listener)
    {
        _KeyboardOnlyCallback -= listener;
    }

    public void SetModel(SureLockWin8.Model.RootModel rootModel)
    {
        this.rootModel = rootModel;
    }

    public Visibility DefaultVisibility
    {
        get
        {
            // Visible only while the stored password, once decrypted, still equals
            // DEFAULT_PASSWORD.
            if (MD5.DecryptString(rootModel.ssModel.Password, StringTable.rq(-586882713)) == DEFAULT_PASSWORD)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }
    }

    public Visibility KeyVisibility
    {
        get
        {
            return Visibility.Visible;
        }
    }

    public String Password
    {
        get
        {
            return _password;
        }
        set
        {
            _password = value;
            OnPropertyChanged("Password");
        }
    }

    #endregion

    #region Icommands

    /// <summary>
    /// Password clicked ICommand
    /// </summary>
    private RelayCommand _passwordClicked;

    public ICommand ResetPasswordMouseDown
    {
        get
        {
            if (_passwordClicked == null)
                _passwordClicked = new RelayCommand(
                          pi => PasswordClickedMethod(pi)
                    );

            return _passwordClicked;
        }
    }

    private void PasswordClickedMethod(Object parameter)
    {
        OpenPasswordWindow();
    }

    /// <summary>
    /// Counts clicks that each follow the previous one within 1000 ms. The first click after
    /// startup always restarts at 1, because _resetClickTime starts at DateTime.MinValue.
    /// </summary>
    private void OpenPasswordWindow()
    {
        DateTime now = DateTime.Now;
        if ((now - _resetClickTime).TotalMilliseconds <= 1000)
        {
            _resetClickCount++;
        }
        else
        {
            _resetClickCount = 1;
        }

        _resetClickTime = now;
        // Exactly the fifth quick click acts. The count is then reset to 0, so five more quick
        // clicks are needed to act again.
        if (_resetClickCount == 5)
        {
            if (rootModel.isLicensed)
            {
                // This dialog's Reset and Completed listeners are raised before the passcode
                // window is created.
                RaiseCompletedEvents();
                Window = new App.Views.LockWindow();
                PasscodeViewModel _passcodeViewModel = new PasscodeViewModel(rootModel);
                // A reset in the passcode dialog is forwarded to this dialog's Unlocked listeners.
                _passcodeViewModel.AddReset((Object, EventArgs) =>
                {
                    if (this._LaunchAppCallback != null)
                        this._LaunchAppCallback(this, null);
                });
                _passcodeViewModel.AddCancelled(ClearEventHandler);
                Window.DataContext = _passcodeViewModel;

                // Unlocked listeners are raised once here, before the window is shown. They are
                // raised again on every reset forwarded above.
                if (this._LaunchAppCallback != null)
                    this._LaunchAppCallback(this, null);

                Window.Show();
                WindowManager.LaunchTouchKeyboard(rootModel);
            }
            else
            {
                Toast.ShowToast(Universal.UNIVERSAL_RECOVER_OR_ACTIVATE_SURELOCK);
            }

            _resetClickCount = 0;
        }
    }

    //Remove all the dialog events
    private void ClearEventHandler(Object sender, EventArgs e)
    {
        // Raises Dismissed, then detaches this handler from the Unlocked and Dismissed lists.
        // Removing a delegate that is not in a list has no effect.
        if (_LaunchShortcutCallback != null)
            this._LaunchShortcutCallback(this, null);
        this.RemoveUnlocked(this.ClearEventHandler);
        this.RemoveDismissed(this.ClearEventHandler);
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
        CheckPassword();
    }

    public void RaiseCompletedEvents()
    {
        // Reset listeners run before Completed listeners. Every closing path calls this, whatever
        // the outcome.
        if (this._CloseModel != null)
            this._CloseModel(this, null);

        if (this._UnlockApplicationCallback != null)
            this._UnlockApplicationCallback(this, null);
    }

    private void CheckPassword()
    {
        // dpw stays null if decryption throws. Password is made non-null below, so a failed
        // decryption never matches.
        String dpw = null;
        try
        {
            if(rootModel.isLicensed)
                dpw = MD5.DecryptString(rootModel.ssModel.Password, StringTable.rq(-586882713));
            else
                dpw = DEFAULT_PASSWORD;
        }
        catch (Exception)
        {
            
        }
        if (Password == null)
        {
            Password = String.Empty;
        }
        if (Password == dpw)
        {
            // Both flags are static on ViewModelBase, so they affect every view model, and nothing
            // here resets them. The dialog closes the same way whether or not the entry matched.
            ViewModelBase.licenseCheckBypassed = true;
        }
        else
        {
            ViewModelBase.purchaseFlowActive = true;
        }
        // The entry is cleared before the completed events, so listeners never see the typed text.
        Password = String.Empty;
        RaiseCompletedEvents();
    }

    /// <summary>
    /// System.Timers.Timer raises Elapsed on a thread-pool thread unless its SynchronizingObject is
    /// set. ClickCancel and its listeners then run on that thread.
    /// </summary>
    public void OnTimerElapsed(System.Object source, System.Timers.ElapsedEventArgs e)
    {
        ClickCancel();
    }

    /// <summary>
    /// TextChanged ICommand
    /// </summary>
    private RelayCommand _textChanged;

    public ICommand TextChanged
    {
        get
        {
            if (_textChanged == null)
                _textChanged = new RelayCommand(
                          pi => TextChangedMethod(pi)
                     );

            return _textChanged;
        }
    }

    private void TextChangedMethod(Object parameter)
    {
        ReturnToMenu();
    }

    private void ReturnToMenu()
    {
        if (this._KeyboardOnlyCallback != null)
            this._KeyboardOnlyCallback(this, null);
    }

    /// <summary>
    /// Cancel clicked ICommand
    /// </summary>
    private RelayCommand _CancelClicked;

    public ICommand Cancel
    {
        get
        {
            if (_CancelClicked == null)
                _CancelClicked = new RelayCommand(
                          pi => CancelClickedMethod(pi)
                    );

            return _CancelClicked;
        }
    }

    private void CancelClickedMethod(Object parameter)
    {
        ClickCancel();
    }

    private void ClickCancel()
    {
        Password = String.Empty;
        RaiseCompletedEvents();

        Logger.LogMessage(Universal.KIOSK_SURELOCK_SETTINGS_CLOSED);
        WindowManager.ShowAppsPanelStateAsync();
    }

    #endregion
    
    #region constructor

    internal PasswordViewModel2(SureLockWin8.Model.RootModel rootModel)
    {
        this.rootModel = rootModel;
    }

    #endregion
}
