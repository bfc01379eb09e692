/*
 * Lets the user replace the stored password from a form bound to OldPassword, NewPassword and
 * ConfirmationPassword. The ChangePassword command runs ApplyPasswordChange, which validates
 * through CheckPasswords and then tests the new password against a pattern, asking for
 * confirmation when it does not match. It stores MD5.EncryptString of the new value in
 * rootModel.ssModel.Password. Saved handlers are raised whenever the checks pass and also by the
 * Cancel command. All three fields are cleared at the end of every change attempt.
 */
using System;
using System.Text.RegularExpressions;
using SureLockWin8.Model;
using System.Windows;
using Utility.Common;

public sealed class ChangePasswordViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// Null until a handler is added; it changes only through the compare-exchange loops in
    /// AddSaved and RemoveSaved.
    /// </summary>
    private System.EventHandler<System.EventArgs> savedHandler = null;
    private string enteredOldPassword;
    private string enteredNewPassword;
    private string enteredConfirmationPassword;
    private Utility.Common.RelayCommand changePasswordCommand;
    private Utility.Common.RelayCommand cancelCommand;

    public ChangePasswordViewModel(SureLockWin8.Model.RootModel root)
    {
        this.rootModel = root;
    }

    /// <summary>
    /// Retries the combine until no other thread has replaced savedHandler between the read and the
    /// exchange.
    /// </summary>
    public void AddSaved(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.savedHandler;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Combine(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.savedHandler, assumed, oldHandler) != oldHandler);
    }

    /// <summary>
    /// Removing an absent handler leaves the list as it was; removing the last one makes it null.
    /// </summary>
    public void RemoveSaved(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.savedHandler;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Remove(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.savedHandler, assumed, oldHandler) != oldHandler);
    }

    /// <summary>
    /// Each setter raises a change notification, so ClearFields and the null-to-empty step in
    /// CheckPasswords also refresh the bound field.
    /// </summary>
    public string OldPassword
    {
        get
        {
            return enteredOldPassword;
        }

        set
        {
            enteredOldPassword = value;
            OnPropertyChanged(StringTable.rq(-586894466));
        }
    }

    public string NewPassword
    {
        get
        {
            return enteredNewPassword;
        }

        set
        {
            enteredNewPassword = value;
            OnPropertyChanged(StringTable.rq(-586894452));
        }
    }

    public string ConfirmationPassword
    {
        get
        {
            return enteredConfirmationPassword;
        }

        set
        {
            enteredConfirmationPassword = value;
            OnPropertyChanged(StringTable.rq(-586894438));
        }
    }

    /// <summary>
    /// Created on first read and then cached, so every binding gets the same command object.
    /// </summary>
    public System.Windows.Input.ICommand ChangePassword
    {
        get
        {
            if (null == this.changePasswordCommand)
            {
                this.changePasswordCommand = new Utility.Common.RelayCommand(this.OnChangePassword);
            }
            return this.changePasswordCommand;
        }
    }

    private void ApplyPasswordChange()
    {
        string error = this.CheckPasswords();
        if (null == error)
        {
            // A new password that fails this pattern is still stored if the user answers Yes; on
            // No the stored password stays as it was.
            Regex pwdPattern = new Regex(StringTable.rq(-586894431));
            if (pwdPattern.IsMatch(this.NewPassword))
            {
                this.rootModel.ssModel.Password = MD5.EncryptString(this.NewPassword, StringTable.rq(-586882713));
                MessageBox.Show(StringTable.rq(-586894836), StringTable.rq(-586894810), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                if (MessageBoxResult.Yes == MessageBox.Show(StringTable.rq(-586894800) + StringTable.rq(-586894606) + StringTable.rq(-586894997) + StringTable.rq(-586895005) + StringTable.rq(-586895287), StringTable.rq(-586894810), MessageBoxButton.YesNo, MessageBoxImage.Exclamation))
                {
                    this.rootModel.ssModel.Password = MD5.EncryptString(this.NewPassword, StringTable.rq(-586882713));
                    MessageBox.Show(StringTable.rq(-586894836), StringTable.rq(-586894810), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            // Raised after either answer to the prompt, not only when the password was stored.
            this.RaiseSaved();
        }
        else
        {
            MessageBox.Show(error, StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
        }
        // Also runs on the error path, so a failed attempt leaves the form empty.
        this.ClearFields();
    }

    // The checks of the entered passwords (no WPF here): the error to show, or null when the new password may be set.
    internal string CheckPasswords()
    {
        string oldPassword = null;
        try
        {
            // The stored value is decrypted with the same key used to store it. If decryption
            // throws, the raw stored value is compared instead.
            oldPassword = MD5.DecryptString(this.rootModel.ssModel.Password, StringTable.rq(-586882713));
        }
        catch (Exception)
        {
            oldPassword = this.rootModel.ssModel.Password;
        }

        // A null entry becomes empty, so it matches a stored password that is empty.
        if (null == this.OldPassword)
        {
            this.OldPassword = string.Empty;
        }

        // Wrong old password is checked before a mismatched confirmation, and only the first
        // failure's message is returned.
        if (this.OldPassword != oldPassword)
        {
            return StringTable.rq(-586895214);
        }
        // Two nulls compare equal here and the null new password then becomes empty, so leaving
        // both fields blank passes the check.
        if (this.NewPassword != this.ConfirmationPassword)
        {
            return StringTable.rq(-586895218);
        }
        if (null == this.NewPassword)
        {
            this.NewPassword = string.Empty;
        }
        return null;
    }

    public void ClearFields()
    {
        this.OldPassword = string.Empty;
        this.NewPassword = string.Empty;
        this.ConfirmationPassword = string.Empty;
    }

    public System.Windows.Input.ICommand Cancel
    {
        get
        {
            if (null == this.cancelCommand)
            {
                this.cancelCommand = new Utility.Common.RelayCommand(this.OnCancel);
            }
            return this.cancelCommand;
        }
    }

    /// <summary>
    /// The touch keyboard is hidden only when at least one handler is subscribed.
    /// </summary>
    private void RaiseSaved()
    {
        if (null != this.savedHandler)
        {
            this.savedHandler(this, null);
            WindowManager.HideTouchKeyboard();
        }
    }

    private void OnChangePassword(object value)
    {
        this.ApplyPasswordChange();
    }

    /// <summary>
    /// Cancel raises the same Saved event as a finished change, so subscribers get the same
    /// notification either way.
    /// </summary>
    private void OnCancel(object value)
    {
        this.RaiseSaved();
    }
}
