/*
 * Backs a password prompt whose view binds Password and the OK and Cancel commands, while
 * listeners register through the Add and Remove methods. OK rejects a blank or whitespace-only
 * entry with a message box. Otherwise it raises close first and then hands the entered text to the
 * submitted handlers. Cancel only raises close.
 */
using System;
using System.Windows;
using SureLockWin8.Model;

sealed class PasswordDialogViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// Receives the entered password text after OK passes the blank check.
    /// </summary>
    public delegate void PasswordSubmittedHandler(string value);
    private PasswordSubmittedHandler passwordSubmitted = null;
    private System.EventHandler<System.EventArgs> closeRequested = null;
    /// <summary>
    /// Starts as an empty string, so pressing OK before any typing shows the blank-entry message.
    /// </summary>
    private string password = string.Empty;
    private Utility.Common.RelayCommand okCommand;
    private Utility.Common.RelayCommand cancelCommand;

    public PasswordDialogViewModel(SureLockWin8.Model.RootModel root)
    {
        this.rootModel = root;
    }

    /// <summary>
    /// Same retry loop as the close methods: Delegate.Combine builds a new invocation list, and
    /// CompareExchange stores it only if no other thread changed the field in the meantime.
    /// </summary>
    public void AddPasswordSubmitted(PasswordSubmittedHandler handler)
    {
        PasswordSubmittedHandler oldHandler;
        PasswordSubmittedHandler assumed;
        do
        {
            oldHandler = this.passwordSubmitted;
            assumed = (PasswordSubmittedHandler)System.Delegate.Combine(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.passwordSubmitted, assumed, oldHandler) != oldHandler);
    }

    public void RemovePasswordSubmitted(PasswordSubmittedHandler handler)
    {
        PasswordSubmittedHandler oldHandler;
        PasswordSubmittedHandler assumed;
        do
        {
            oldHandler = this.passwordSubmitted;
            assumed = (PasswordSubmittedHandler)System.Delegate.Remove(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.passwordSubmitted, assumed, oldHandler) != oldHandler);
    }

    public void AddCloseRequested(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.closeRequested;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Combine(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.closeRequested, assumed, oldHandler) != oldHandler);
    }

    public void RemoveCloseRequested(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.closeRequested;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Remove(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.closeRequested, assumed, oldHandler) != oldHandler);
    }

    public string Password
    {
        get
        {
            return this.password;
        }

        set
        {
            this.password = value;
            OnPropertyChanged(StringTable.rq(-586878642));
        }
    }

    public System.Windows.Input.ICommand OK
    {
        get
        {
            if (null == this.okCommand)
            {
                this.okCommand = new Utility.Common.RelayCommand(this.OnOk);
            }
            return this.okCommand;
        }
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
    /// The touch keyboard is hidden even when no close handler is subscribed.
    /// </summary>
    private void RaiseCloseRequested()
    {
        if (null != this.closeRequested)
        {
            this.closeRequested(this, null);
        }
        WindowManager.HideTouchKeyboard();
    }

    private void SubmitPassword()
    {
        // An entry of only spaces, such as three blanks, trims to empty and shows the message,
        // leaving the dialog open with no handler called.
        if (string.IsNullOrWhiteSpace(Password.Trim()))
        {
            MessageBox.Show(StringTable.rq(-586915984), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
        }
        else
        {
            // Close is raised before the submitted handlers run, so they receive the password
            // after the dialog has been asked to close. The text they get is the untrimmed
            // Password.
            this.RaiseCloseRequested();
            if (null != this.passwordSubmitted)
            {
                this.passwordSubmitted(this.Password);
            }
        }
    }

    private void CancelDialog()
    {
        this.RaiseCloseRequested();
    }

    private void OnOk(object value)
    {
        this.SubmitPassword();
    }

    private void OnCancel(object value)
    {
        this.CancelDialog();
    }
}
