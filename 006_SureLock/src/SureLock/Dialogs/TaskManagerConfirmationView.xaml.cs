/*
 * Backs a yes/no confirmation dialog: the view binds Title, Message and Confirmation for display
 * and the Yes and No commands for its buttons. Yes raises the handlers added through
 * AddConfirmedHandler, and No raises those added through AddCancelledHandler. If no handler has
 * been added, a button press does nothing. The add and remove methods update the two private
 * delegate fields with a compare-and-swap retry loop, so concurrent calls do not overwrite each
 * other's changes. Each command is created on its first read and reused after that.
 */
using System;
using System.Collections.Generic;
using SureLockWin8.ViewModel;
using Utility.Common;

public sealed class ConfirmationDialogViewModel : ViewModelBase, IViewModel
{
    #region Members

    /// <summary>
    /// Holds the handlers added through AddCancelledHandler, which NoButtonClick invokes; it is
    /// null until a handler is added and again once the last one is removed.
    /// </summary>
    private EventHandler<EventArgs> ConfirmationRequestHandler;
    /// <summary>
    /// Holds the handlers added through AddConfirmedHandler, which OkButtonClick invokes; it is
    /// null when no handler is attached.
    /// </summary>
    private EventHandler<EventArgs> RequestCloseDialog;

    private string title;
    private string message;
    private string confirmation;


    private RelayCommand _yes;
    private RelayCommand _no;

    #endregion

    #region Initialize

    public ConfirmationDialogViewModel(SureLockWin8.Model.RootModel rootModel)
    {
        this.rootModel = rootModel;

    }

    #endregion

    #region Events

    public void AddCancelledHandler(EventHandler<EventArgs> handler)
    {
        // The current list is read once. Combine builds a new list because delegates are
        // immutable, and a null list plus a handler gives just that handler.
        EventHandler<EventArgs> confirmationRequestHandler = this.ConfirmationRequestHandler;
        EventHandler<EventArgs> prevConfirmationRequestHandler;
        do
        {
            prevConfirmationRequestHandler = confirmationRequestHandler;
            EventHandler<EventArgs> newConfirmationRequestHandler = (EventHandler<EventArgs>)System.Delegate.Combine(prevConfirmationRequestHandler, handler);
            // The swap happens only if the field still holds the list that was read; otherwise the
            // loop repeats with the value another thread stored, so no concurrent add or remove is
            // lost.
            confirmationRequestHandler = System.Threading.Interlocked.CompareExchange(ref ConfirmationRequestHandler, newConfirmationRequestHandler, prevConfirmationRequestHandler);
        } while (confirmationRequestHandler != prevConfirmationRequestHandler);
    }

    public void RemoveCancelledHandler(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> confirmationRequestHandler = this.ConfirmationRequestHandler;
        EventHandler<EventArgs> prevConfirmationRequestHandler;
        do
        {
            prevConfirmationRequestHandler = confirmationRequestHandler;
            // Remove returns the list unchanged if the handler is absent, and it returns null once
            // the last handler is taken out; the same compare-and-swap retry keeps this consistent
            // with concurrent adds.
            EventHandler<EventArgs> newConfirmationRequestHandler = (EventHandler<EventArgs>)System.Delegate.Remove(prevConfirmationRequestHandler, handler);
            confirmationRequestHandler = System.Threading.Interlocked.CompareExchange(ref ConfirmationRequestHandler, newConfirmationRequestHandler, prevConfirmationRequestHandler);
        } while (confirmationRequestHandler != prevConfirmationRequestHandler);
    }

    public void AddConfirmedHandler(EventHandler<EventArgs> handler)
    {
        // The same compare-and-swap pattern as the cancelled handlers, applied to
        // RequestCloseDialog.
        EventHandler<EventArgs> requestCloseDialog = this.RequestCloseDialog; 
        EventHandler<EventArgs> prevRequestCloseDialog;
        do 
        { 
            prevRequestCloseDialog = requestCloseDialog; 
            EventHandler<EventArgs> newRequestCloseDialog = (EventHandler<EventArgs>)System.Delegate.Combine(prevRequestCloseDialog, handler); 
            requestCloseDialog = System.Threading.Interlocked.CompareExchange(ref RequestCloseDialog, newRequestCloseDialog, prevRequestCloseDialog); 
        } while (requestCloseDialog != prevRequestCloseDialog);
    }

    public void RemoveConfirmedHandler(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> requestCloseDialog = this.RequestCloseDialog;
        EventHandler<EventArgs> prevRequestCloseDialog;
        do
        {
            prevRequestCloseDialog = requestCloseDialog;
            EventHandler<EventArgs> newRequestCloseDialog = (EventHandler<EventArgs>)System.Delegate.Remove(prevRequestCloseDialog, handler);
            requestCloseDialog = System.Threading.Interlocked.CompareExchange(ref RequestCloseDialog, newRequestCloseDialog, prevRequestCloseDialog);
        } while (requestCloseDialog != prevRequestCloseDialog);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Property to dislpay title
    /// </summary>
    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
            OnPropertyChanged("Title");
        }
    }

    /// <summary>
    /// Property to set message
    /// </summary>
    public string Message
    {
        get
        {
            return message;
        }
        set
        {
            message = value;
            OnPropertyChanged("Message");
        }
    }

    /// <summary>
    /// Property to set confirmation text
    /// </summary>
    public string Confirmation
    {
        get
        {
            return confirmation;
        }
        set
        {
            confirmation = value;
            OnPropertyChanged("Confirmation");
        }
    }

    /// <summary>
    /// Command event for yes
    /// </summary>
    public System.Windows.Input.ICommand Yes
    {
        get
        {
            // The command is created lazily and the same instance is returned on every later read.
            if (_yes == null)
                _yes = new RelayCommand(YesVerification);

            return _yes;
        }
    }

    private void OkButtonClick()
    {
        // Handlers receive this view model as the sender and null as the event args; with no
        // handler attached, nothing happens.
        if (RequestCloseDialog != null)
            RequestCloseDialog(this, null);
    }
    /// <summary>
    /// Command event
    /// </summary>
    public System.Windows.Input.ICommand No
    {
        get
        {
            if (_no == null)
                _no = new RelayCommand((e) => NoButtonClick());

            return _no;
        }
    }

    private void NoButtonClick()
    {
        // Unlike the Yes path, a fresh EventArgs instance is passed rather than null.
        EventArgs e = new EventArgs();
        if (this.ConfirmationRequestHandler != null)
            this.ConfirmationRequestHandler(this, e);
    }
    
    /// <summary>
    /// The command parameter is ignored, and the call simply forwards to OkButtonClick.
    /// </summary>
    private void YesVerification(object obj)
    {
        OkButtonClick();
    }
    #endregion
}
