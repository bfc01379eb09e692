/*
 * Lets the user reset the stored password by entering a passcode that is checked against a code
 * from PasscodeHelper. The OK command runs VerifyPasscode, which compares the first three
 * characters of RandomPasscode with what CodeOfPasscode computes from the entry. On a match it
 * stores MD5.EncryptString of a fixed table string as the password and calls
 * PasscodeHelper.CodeUsed. Apart from a blank entry, every OK ends in ClosePasscode, and so does
 * Cancel. ClosePasscode clears the entry, raises the completed, closed and cancelled handlers in
 * that order, and hides the touch keyboard.
 */
using System;
using Utility.Common;

public sealed class PasscodeViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// Each handler field is null until a handler is added, and it changes only through its
    /// compare-exchange Add and Remove pair.
    /// </summary>
    private System.EventHandler<System.EventArgs> closedHandler = null;
    private System.EventHandler<System.EventArgs> completedHandler = null;
    private System.EventHandler<System.EventArgs> resetHandler = null;
    private System.EventHandler<System.EventArgs> cancelledHandler = null;
    private string receivedPasscode;
    private Utility.Common.RelayCommand okCommand;
    private Utility.Common.RelayCommand cancelCommand;

    public PasscodeViewModel(SureLockWin8.Model.RootModel root)
    {
        this.rootModel = root;
    }

    /// <summary>
    /// Rereads and recombines until the exchange sees the field unchanged, so concurrent adds are
    /// not lost.
    /// </summary>
    public void AddClosed(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.closedHandler;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Combine(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.closedHandler, assumed, oldHandler) != oldHandler);
    }

    /// <summary>
    /// Delegate.Remove leaves the list unchanged for an absent handler and yields null when the
    /// last one is removed.
    /// </summary>
    public void RemoveClosed(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.closedHandler;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Remove(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.closedHandler, assumed, oldHandler) != oldHandler);
    }

    /// <summary>
    /// Same retry pattern as AddClosed, applied to completedHandler.
    /// </summary>
    public void AddCompleted(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.completedHandler;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Combine(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.completedHandler, assumed, oldHandler) != oldHandler);
    }

    public void RemoveCompleted(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.completedHandler;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Remove(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.completedHandler, assumed, oldHandler) != oldHandler);
    }

    public void AddReset(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.resetHandler;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Combine(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.resetHandler, assumed, oldHandler) != oldHandler);
    }

    public void RemoveReset(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.resetHandler;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Remove(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.resetHandler, assumed, oldHandler) != oldHandler);
    }

    /// <summary>
    /// Same retry pattern as AddClosed, applied to cancelledHandler.
    /// </summary>
    public void AddCancelled(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.cancelledHandler;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Combine(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.cancelledHandler, assumed, oldHandler) != oldHandler);
    }

    public void RemoveCancelled(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.cancelledHandler;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Remove(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.cancelledHandler, assumed, oldHandler) != oldHandler);
    }

    /// <summary>
    /// Each read calls PasscodeHelper.GetCode(6) again and nothing is cached in this class, so
    /// VerifyPasscode compares against whatever GetCode returns at that moment.
    /// </summary>
    public string RandomPasscode
    {
        get
        {
            return PasscodeHelper.GetCode(6);
        }
    }

    /// <summary>
    /// Bound to the entry field. ClosePasscode resets it to empty, which also raises the change
    /// notification.
    /// </summary>
    public string ReceivedPasscode
    {
        get
        {
            return receivedPasscode;
        }

        set
        {
            receivedPasscode = value;
            OnPropertyChanged(StringTable.rq(-586907082));
        }
    }

    /// <summary>
    /// Built on first read and then reused for every binding.
    /// </summary>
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

    private void VerifyPasscode()
    {
        string result = null;
        // A null, empty or whitespace entry only shows a toast. The method returns without calling
        // ClosePasscode, so no handler is raised and the view stays open.
        if (string.IsNullOrWhiteSpace(this.ReceivedPasscode))
        {
            Toast.ShowToast(StringTable.rq(-586907071));
            return;
        }
        else
        {
            // Substring needs at least three characters or it throws, and only those three are
            // compared; for a code such as ABCDEF, CodeOfPasscode must return ABC.
            string guid = this.RandomPasscode.Substring(0, 3);
            // A null result fails the Equals below and is treated like a wrong passcode.
            result = new PasscodeHelper().CodeOfPasscode(this.ReceivedPasscode);

            if (guid.Equals(result))
            {
                // The new password is a fixed table string, encrypted with the same key that
                // ChangePasswordViewModel uses.
                this.rootModel.ssModel.Password = MD5.EncryptString(StringTable.rq(-586881247), StringTable.rq(-586882713));
                Toast.ShowToast(StringTable.rq(-586907039));
                PasscodeHelper.CodeUsed(StringTable.rq(-586881270));
            }
            else
            {
                Toast.ShowToast(StringTable.rq(-586906979));
            }
        }
        // Reached after both a match and a mismatch, so a wrong passcode also closes.
        this.ClosePasscode();
    }

    /// <summary>
    /// Created once and cached, like OK.
    /// </summary>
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
    /// The entry is cleared before the handlers run, so they see an empty ReceivedPasscode.
    /// </summary>
    private void ClosePasscode()
    {
        ReceivedPasscode = string.Empty;
        this.RaiseCompleted();
        WindowManager.HideTouchKeyboard();
    }

    /// <summary>
    /// Every call raises all three handler lists, so subscribers cannot tell OK from Cancel through
    /// these events.
    /// </summary>
    public void RaiseCompleted()
    {
        if (null != this.completedHandler)
        {
            this.completedHandler(this, null);
        }
        if (null != this.closedHandler)
        {
            this.closedHandler(this, null);
        }
        if (null != this.cancelledHandler)
        {
            this.cancelledHandler(this, null);
        }
    }

    private void OnOk(object value)
    {
        this.VerifyPasscode();
    }

    /// <summary>
    /// Cancel takes the same closing path as a finished check but shows no toast.
    /// </summary>
    private void OnCancel(object value)
    {
        this.ClosePasscode();
    }
}
