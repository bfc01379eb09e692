/*
 * View model for a balloon that shows a title, a message and a cloud ID, and offers Copy and Close
 * commands. Both commands end by raising the same closing event, which subscribers add or remove
 * through lock-free compare-exchange loops. Copy puts the cloud ID on the clipboard from a
 * separate STA thread and waits for that thread before raising the event.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;

using SureLockWin8.Model;

public sealed class CommandViewModel : ViewModelBase, IViewModel
{
    public CommandViewModel(RootModel model)
    {
        rootModel = model;
    }

    /// <summary>
    /// Combines the handler with a snapshot of the list. CompareExchange publishes the new list
    /// only if the field still holds that snapshot; otherwise the loop retries with the newer
    /// value, so concurrent adds are not lost.
    /// </summary>
    public void AddClosing(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> localDelegate = closeCompleted;
        EventHandler<EventArgs> prevDelegate;
        do
        {
            prevDelegate = localDelegate;
            EventHandler<EventArgs> newDelegate = (EventHandler<EventArgs>)Delegate.Combine(prevDelegate, handler);

            localDelegate = Interlocked.CompareExchange(ref closeCompleted, newDelegate, prevDelegate);
        } while (localDelegate != prevDelegate);
    }

    /// <summary>
    /// Works the same way as AddClosing but removes the handler. A handler that was never added
    /// leaves the list unchanged.
    /// </summary>
    public void RemoveClosing(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> localDelegate = closeCompleted;
        EventHandler<EventArgs> prevDelegate;
        do
        {
            prevDelegate = localDelegate;
            EventHandler<EventArgs> newDelegate = (EventHandler<EventArgs>)Delegate.Remove(prevDelegate, handler);

            localDelegate = Interlocked.CompareExchange(ref closeCompleted, newDelegate, prevDelegate);
        } while (localDelegate != prevDelegate);
    }

    public string Message
    {
        get{ return message;}
        set
        {
            message = value;
            OnPropertyChanged("Message");
        }
    }

    public string CloudId
    {
        get { return cloudId; }
        set
        {
            cloudId = value;
            OnPropertyChanged("CloudId");

        }
    }

    public string Title
    {
        get { return title; }
        set
        {
            title = value;
            OnPropertyChanged("Title");

        }
    }

    public System.Windows.Input.ICommand Copy
    {
        get
        {
            if (clipCommand == null)
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                clipCommand = new Utility.Common.RelayCommand(it => CopyClipBoard());
            }
            return clipCommand;
        }
       
    }

    void CopyClipBoard()
    {
        // Clipboard access needs an STA thread. Join blocks the caller until the copy attempt
        // ends, so the closing event fires afterwards even if the copy failed and was only logged.
        Thread newthread = new Thread(new ThreadStart(() =>
        {
            try
            {
                Clipboard.Clear();          // Clear clipboard, if it contains any data
                string cloudIdStr =  CloudId;
                Clipboard.SetText(cloudIdStr);
            }
            catch (Exception e)
            {
                Utility.Logger.Logger.LogException(e);
            }
        }));
        newthread.SetApartmentState(ApartmentState.STA);
        newthread.Start();
        // Wait for the new thread to finish it's task before the current thread continues.
        newthread.Join();
        OnCopyClipboardCompleted();
    }
    
    #region Member Variables
    private EventHandler<EventArgs> closeCompleted;
    private string message;
    private string cloudId;
    private string title;
 
    private Utility.Common.RelayCommand clipCommand;
    #endregion

  
    #region Methods
   
    /// <summary>
    /// Raises the closing event with null arguments. Nothing happens when no handler is registered.
    /// </summary>
    void OnCopyClipboardCompleted()
    {
        if (closeCompleted != null)
            closeCompleted(this, null);
    }
    #endregion

    public ICommand Close
    {
        get
        {
            if (closeCommand == null)
            {
                closeCommand = new Utility.Common.RelayCommand(HandleClose);
            }
            return closeCommand;
        }
    }
    Utility.Common.RelayCommand closeCommand;
    /// <summary>
    /// Close raises the same event as a finished copy, so subscribers cannot tell the two apart.
    /// </summary>
    private void HandleClose(object data)
    {
        OnCopyClipboardCompleted();
    }
}
