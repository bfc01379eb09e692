/*
 * Backs a confirmation popup. Its OK command first hands the shared RootModel to every Confirmed
 * subscriber, then tells Closed subscribers the popup is done. Both events are private, so callers
 * subscribe through the Add/Remove method pairs. These update the delegate fields with a
 * compare-and-swap loop instead of a lock. The owner wires AddConfirmed to act on the model and
 * AddClosed to dismiss the popup.
 */
using System;
using SureLockWin8.Model;
using Utility.Common;

public sealed class ActionViewModel : ViewModelBase
{
    #region Data members

    private event EventHandler<EventArgs> OKEvent;

    private event RootModelHandler ConfirmedEvent;

    private RelayCommand _OKClick;

    #endregion Data members

    #region c'tor

    /// <summary>
    /// class contructor 
    /// </summary>
    public ActionViewModel(RootModel rootModelParam)
    {
        // rootModel is declared in ViewModelBase; OKClick passes this same field to Confirmed
        // subscribers.
        rootModel = rootModelParam;
    }
    #endregion c'tor

    #region Add/Remove Event handler

    public void AddClosed(EventHandler<EventArgs> e)
    {
        // Lock-free add: read the current delegate, combine it with e, and publish only if the
        // field still holds what was read; if another thread changed it meanwhile, CompareExchange
        // returns the newer value and the loop retries with it.
        EventHandler<EventArgs> handler = OKEvent;
        EventHandler<EventArgs> comparand;
        do
        {
            comparand = handler;
            EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate
                .Combine(comparand, e);
            handler = System.Threading.Interlocked.CompareExchange(
                ref OKEvent, newHandler, comparand);
        }
        while (handler != comparand);
    }

    public void RemoveClosed(EventHandler<EventArgs> e)
    {
        // Same retry loop as AddClosed; Delegate.Remove leaves the list unchanged when e was never
        // added, and yields null once the last handler is removed.
        EventHandler<EventArgs> handler = OKEvent;
        EventHandler<EventArgs> comparand;
        do
        {
            comparand = handler;
            EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate
                .Remove(comparand, e);
            handler = System.Threading.Interlocked.CompareExchange(
                ref OKEvent, newHandler, comparand);
        }
        while (handler != comparand);
    }

    /// <summary>
    /// Same compare-and-swap pattern as AddClosed, applied to ConfirmedEvent.
    /// </summary>
    public void AddConfirmed(RootModelHandler e)
    {
        RootModelHandler handler = ConfirmedEvent;
        RootModelHandler comparand;
        do
        {
            comparand = handler;
            RootModelHandler newHandler = (RootModelHandler)Delegate
                .Combine(comparand, e);
            handler = System.Threading.Interlocked.CompareExchange(
                ref ConfirmedEvent, newHandler, comparand);
        }
        while (handler != comparand);
    }

    public void RemoveConfirmed(RootModelHandler e)
    {
        RootModelHandler handler = ConfirmedEvent;
        RootModelHandler comparand;
        do
        {
            comparand = handler;
            RootModelHandler newHandler = (RootModelHandler)Delegate
                .Remove(comparand, e);
            handler = System.Threading.Interlocked.CompareExchange(
                ref ConfirmedEvent, newHandler, comparand);
        }
        while (handler != comparand);
    }

    #endregion Add/Remove

    #region ICommand

    public System.Windows.Input.ICommand OK
    {
        get
        {
            if (_OKClick == null)
            {
                // Created once on first read and cached, so every binding shares one command
                // instance.
                _OKClick = new RelayCommand(new Action<object>(
                    sender =>
                    {
                        // Confirmed handlers run before Closed ones, so the model is acted on
                        // while the popup still exists; if a Confirmed handler throws, Closed is
                        // not raised.
                        OKClick();

                        // Copying the field to a local means a concurrent RemoveClosed cannot null
                        // it between the check and the call; the event args are passed as null
                        // rather than EventArgs.Empty.
                        EventHandler<EventArgs> handler = OKEvent;
                        if (handler != null)
                        {
                            handler(this, null);
                        }
                    }));
            }

            return _OKClick;
        }
    }

    #endregion ICommand

    #region Private Methods

    private void OKClick()
    {
        RootModelHandler confirmedHandler = ConfirmedEvent;
        if (confirmedHandler != null)
        {
            confirmedHandler(rootModel);
        }
    }

    #endregion Private Method
}
