using SureLockWin8.Model;
using System;
using Utility.Common;
using System.Windows.Input;

/// <summary>
/// Exposes ObservableProperty and Command handling logic for ActivationCodeView
/// </summary>
public sealed class ActivationDialogViewModel : ViewModelBase
{
    /// <summary>
    /// <see cref="AddClosed"/>
    /// </summary>
    EventHandler<EventArgs> Done;

    /// <summary>
    /// <see cref="AddActivationHandler"/>
    /// </summary>
    ViewModelBase.StringHandler DoneClick;

    /// <summary>
    /// ICommand for OK Button's Click
    /// </summary>
    RelayCommand _ok;

    /// <summary>
    /// ICommand for Cancel ButtionClick
    /// </summary>
    RelayCommand _cancel;

    /// <summary>
    /// Whether a new activation code is being added
    /// </summary>
    bool _isAddingNewClick;

    /// <summary>
    /// <see cref="ActivationCode"/>
    /// </summary>
    string _activationCode;

    /// <summary>
    /// Initializes ActivationCodeView Model
    /// </summary>
    /// <param name="rootModel">Object of <see cref="RootModel"/></param>
    /// <param name="_isAddingNewClick"><see cref="IsAddingNewClick"/></param>
    public ActivationDialogViewModel(RootModel rootModel, bool _isAddingNewClick)
    {
        // Initialize RootModel
        this.rootModel = rootModel;

        // Set only here, since the setter is private, so the dialog stays in add or edit mode for
        // its whole life and Title never changes.
        IsAddingNewClick = _isAddingNewClick;
    }

    /// <summary>
    /// Registers for event
    /// </summary>
    /// <param name="_event">Pass an EventHandler</param>
    public void AddClosed(EventHandler<EventArgs> _event)
    {
        // Lock-free subscribe: combine onto a snapshot and publish it only if Done still holds
        // that snapshot. If another thread changed it meanwhile, CompareExchange returns the newer
        // list and the loop retries on that. Delegates are immutable, so the snapshot itself is
        // never altered.
        EventHandler<EventArgs> handler = this.Done;
        EventHandler<EventArgs> assumed;
        do
        {
            assumed = handler;
            EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate.Combine(assumed, _event);
            handler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.Done, newHandler, assumed);
        } while (handler != assumed);
    }

    /// <summary>
    /// Unregister for event
    /// </summary>
    /// <param name="_event">Pass an EventHandler</param>
    public void RemoveClosed(EventHandler<EventArgs> _event)
    {
        // Same compare-and-swap loop as AddClosed, using Delegate.Remove. Removing a handler that
        // isn't registered leaves the list as it was, so the loop exits after one pass.
        EventHandler<EventArgs> handler = this.Done;
        EventHandler<EventArgs> assumed;
        do
        {
            assumed = handler;
            EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate.Remove(assumed, _event);
            handler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.Done, newHandler, assumed);
        } while (handler != assumed);
    }

    /// <summary>
    /// Registers a handler that receives ActivationCode on OK, with the same retry loop as
    /// AddClosed.
    /// </summary>
    public void AddActivationHandler(ViewModelBase.StringHandler _doneClick)
    {
        ViewModelBase.StringHandler handler = this.DoneClick;
        ViewModelBase.StringHandler assumed;
        do
        {
            assumed = handler;
            ViewModelBase.StringHandler newHandler = (ViewModelBase.StringHandler)Delegate.Combine(assumed, _doneClick);
            handler = System.Threading.Interlocked.CompareExchange<ViewModelBase.StringHandler>(ref this.DoneClick, newHandler, assumed);
        } while (handler != assumed);
    }

    /// <summary>
    /// Unregisters an OK handler, with the same retry loop as RemoveClosed.
    /// </summary>
    public void RemoveActivationHandler(ViewModelBase.StringHandler _doneClick)
    {
        ViewModelBase.StringHandler handler = this.DoneClick;
        ViewModelBase.StringHandler assumed;
        do
        {
            assumed = handler;
            ViewModelBase.StringHandler newHandler = (ViewModelBase.StringHandler)Delegate.Remove(assumed, _doneClick);
            handler = System.Threading.Interlocked.CompareExchange<ViewModelBase.StringHandler>(ref this.DoneClick, newHandler, assumed);
        } while (handler != assumed);
    }

    /// <summary>
    /// Gets an ICommand for OK Click
    /// </summary>
    public ICommand OK
    {
        get
        {
            // Created once and cached, so every binding gets the same command instance.
            if (this._ok == null)
            {
                this._ok = new RelayCommand(
                            delegate(object param) { Handle_Ok(); }
                            );
            }
            return this._ok;
        }
    }

    /// <summary>
    /// Handling OK click
    /// </summary>
    private void Handle_Ok()
    {
        // The code is handed to listeners before Done fires, so they get it before whoever closes
        // the dialog runs.
        DoneClick?.Invoke(ActivationCode);
        // It raises Event with empty EventArgs
        if (Done != null)
        {
            Done(this, null);
            // The touch keyboard is hidden only when a Done listener exists.
            WindowManager.HideTouchKeyboard();
        }
    }

    /// <summary>
    /// Gets an ICommand for Cancel Click
    /// </summary>
    public ICommand Cancel
    {
        get
        {
            if (this._cancel == null)
            {
                this._cancel = new RelayCommand(delegate(object param) { Handle_Cancel(); });
            }
            return this._cancel;
        }
    }

    /// <summary>
    /// Handling Cancel click
    /// </summary>
    private void Handle_Cancel()
    {
        this.ProcessCompleteCancel();
    }

    /// <summary>
    /// Handling Cancel
    /// </summary>
    private void ProcessCompleteCancel()
    {
        // Raises Empty Event Arguments
        EventArgs emptyArgs = new EventArgs();
        
        // <see cref="ActivationCode"/>
        ActivationCode = string.Empty;
        
        //It raises Event with empty EventArgs
        if (Done != null)
        {
            // ActivationCode was cleared before this, so a listener reading it after Cancel sees
            // no leftover input.
            Done(this, emptyArgs);
            WindowManager.HideTouchKeyboard();
        }
    }

    /// <summary>
    /// Gets Activation Code View Title based on values of IsAddingNewClick
    /// </summary>
    public String Title
    {
        get
        {
            return (this.IsAddingNewClick) ? StringTable.GetString(-586884726) : StringTable.GetString(-586884716);
        }
    }

    /// <summary>
    /// Gets or Sets ActivationCode
    /// </summary>
    public String ActivationCode
    {
        get
        {
            return this._activationCode;
        }
        set
        {
            this._activationCode = value;
            this.OnPropertyChanged(StringTable.GetString(-586882427));
        }
    }

    /// <summary>
    /// Gets or Sets IsAddingNewClick Status
    /// If true - a new activation code is being added
    /// If false - an existing activation code is being edited
    /// </summary>
    private Boolean IsAddingNewClick
    {
        get
        {
            return this._isAddingNewClick;
        }
        set
        {
            this._isAddingNewClick = value;
        }
    }
}
