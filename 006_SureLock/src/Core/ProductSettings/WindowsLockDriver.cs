/*
 * View model for a password prompt. OK passes the entered Password to the submit handlers, and
 * Cancel calls SureLockUtils.ApplyLockState(false, false). Both then run HidePassword, which hides
 * the touch keyboard, calls SureLockUtils.SetLockEnabled(true) and raises the password-changed
 * handlers. No comparison of the password happens in this class; any check is left to the attached
 * submit handlers.
 */
using System;
using System.Windows;
using System.Windows.Input;

using SureLockWin8.Common;
using SureLockWin8.Model;

using Utility.Common;

/// <summary>
/// Password view model
/// </summary>
public sealed class PasswordViewModel : ViewModelBase, IViewModel
{
    #region Delegates and Events

    /// <summary>
    /// On Successfull validation of password.
    /// </summary>
    public delegate void PasswordSubmitHandler(string p);

    /// <summary>
    /// Both fields are multicast delegates filled through the Add/Remove methods; null means no
    /// listener is attached.
    /// </summary>
    private PasswordSubmitHandler submitHandler;
    private EventHandler<EventArgs> passwordChangedHandler;

    #endregion

    private ICommand _OK;
    private ICommand _cancel;

    public PasswordViewModel(RootModel rootModel)
    {
        this.rootModel = rootModel;
    }

    public void AddSubmitHandler(PasswordSubmitHandler handler)
    {
        submitHandler += handler;
    }

    public void RemoveSubmitHandler(PasswordSubmitHandler handler)
    {
        submitHandler -= handler;
    }

    public void AddPasswordChangedHandler(EventHandler<EventArgs> handler)
    {
        passwordChangedHandler += handler;
    }

    public void RemovePasswordChangedHandler(EventHandler<EventArgs> handler)
    {
        passwordChangedHandler -= handler;
    }

    #region Properties

    /// <summary>
    /// Password
    /// </summary>
    public string Password { get; set; }

    /// <summary>
    /// Visibility of Command
    /// </summary>
    public Visibility DefaultVisibility
    {
        // Fixed value with no setter, so bindings always see Hidden here and Collapsed for
        // KeyVisibility.
        get { return Visibility.Hidden; }
    }

    /// <summary>
    /// Visbiliy of keypad
    /// </summary>
    public Visibility KeyVisibility
    {
        get { return Visibility.Collapsed; }
    }

    #endregion

    #region Command

    public ICommand OK
    {
        get
        {
            // Commands are created on first access. The command argument is passed through but
            // never used.
            if (_OK == null)
            {
                _OK = new RelayCommand(arg => Ok(arg as object));
            }
            return _OK;
        }
    }

    public ICommand Cancel
    {
        get
        {
            if (_cancel == null)
                _cancel = new RelayCommand(arg => this.OnCancel(arg as object));
            return _cancel;
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Call When user click cancel button
    /// </summary>
    private void CancelPassword()
    {
        SureLockUtils.ApplyLockState(false, false);
        HidePassword();
    }

    /// <summary>
    /// Raise the submit handler
    /// </summary>
    private void ValidPassword()
    {
        // Submit handlers run before the keyboard is hidden and the lock re-enabled. They receive
        // Password as is, which is null if it was never set.
        if (submitHandler != null)
            submitHandler(Password);
        HidePassword();
    }

    /// <summary>
    /// Hide the Password
    /// </summary>
    private void HidePassword()
    {
        WindowManager.HideTouchKeyboard();
        SureLockUtils.SetLockEnabled(true);

        // Raised with null EventArgs on both the OK and Cancel paths, after the keyboard is hidden
        // and the lock re-enabled.
        if (passwordChangedHandler != null)
            passwordChangedHandler(this, null);
    }

    #endregion

    #region ICommand implementation

    /// <summary>
    /// OK
    /// </summary>
    /// <param name="parameter"></param>
    private void Ok(object parameter)
    {
        ValidPassword();
    }

    /// <summary>
    /// Cancel
    /// </summary>
    /// <param name="parameter"></param>
    private void OnCancel(object parameter)
    {
        CancelPassword();
    }

    #endregion
}
