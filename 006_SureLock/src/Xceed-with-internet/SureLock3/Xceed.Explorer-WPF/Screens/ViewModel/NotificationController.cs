/*
 * Drives the notification panel over the static tray-icon collection. It exposes that collection,
 * computes where the panel sits on the primary screen, and lets the view delete one or all
 * notifications. SetDefaultPosition is the common refresh step: it recomputes NotificationPresent
 * from the count and raises property changes and the Refreshed event. It runs on construction,
 * after every removal and on Refresh. Owners subscribe through the Add/Remove pairs, and
 * RaiseDismissed fires the Dismissed event.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using SureLockWin8.Model;
using Utility.Common;

public sealed class NotificationViewModel : ViewModelBase
{
    #region Data members

    /// <summary>
    /// Raised only by RaiseDismissed.
    /// </summary>
    private event EventHandler<EventArgs> HideNotificationEvent;

    /// <summary>
    /// Raised by SetDefaultPosition after each recount.
    /// </summary>
    private event EventHandler<EventArgs> NotificationChangedEvent;

    private bool _NotificationPresent;

    private RelayCommand _ClearAll;

    private RelayCommand _DeleteNotification;

    #endregion Data members

    #region c'tor

    /// <summary>
    /// class contructor 
    /// </summary>
    public NotificationViewModel(RootModel rootModelParam)
    {
        rootModel = rootModelParam;
        SetDefaultPosition();
    }
    #endregion c'tor

    #region Add/Remove Event handler

    /// <summary>
    /// Compare-and-swap loop, retried until no other thread has changed the field between read and
    /// write.
    /// </summary>
    public void AddDismissed(EventHandler<EventArgs> e)
    {
        EventHandler<EventArgs> handler = HideNotificationEvent;
        EventHandler<EventArgs> comparand;
        do
        {
            comparand = handler;
            EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate
                .Combine(comparand, e);
            handler = System.Threading.Interlocked.CompareExchange(
                ref HideNotificationEvent, newHandler, comparand);
        }
        while (handler != comparand);
    }

    public void RemoveDismissed(EventHandler<EventArgs> e)
    {
        EventHandler<EventArgs> handler = HideNotificationEvent;
        EventHandler<EventArgs> comparand;
        do
        {
            comparand = handler;
            EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate
                .Remove(comparand, e);
            handler = System.Threading.Interlocked.CompareExchange(
                ref HideNotificationEvent, newHandler, comparand);
        }
        while (handler != comparand);
    }

    public void AddRefreshed(EventHandler<EventArgs> e)
    {
        EventHandler<EventArgs> handler = NotificationChangedEvent;
        EventHandler<EventArgs> comparand;
        do
        {
            comparand = handler;
            EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate
                .Combine(comparand, e);
            handler = System.Threading.Interlocked.CompareExchange(
                ref NotificationChangedEvent, newHandler, comparand);
        }
        while (handler != comparand);
    }

    public void RemoveRefreshed(EventHandler<EventArgs> e)
    {
        EventHandler<EventArgs> handler = NotificationChangedEvent;
        EventHandler<EventArgs> comparand;
        do
        {
            comparand = handler;
            EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate
                .Remove(comparand, e);
            handler = System.Threading.Interlocked.CompareExchange(
                ref NotificationChangedEvent, newHandler, comparand);
        }
        while (handler != comparand);
    }

    #endregion Add/Remove

    #region Properties

    public bool NotificationPresent 
    { 
        get 
        { 
            return _NotificationPresent; 
        }

        // Setting this raises no change notification itself; SetDefaultPosition raises it after
        // assigning.
        set
        {
            _NotificationPresent = value;
        }
    }

    #endregion Properties

    #region ICommand

    public System.Windows.Input.ICommand ClearAll
    {
        get
        {
            if (_ClearAll == null)
            {
                // The command parameter is passed through to the handler; ClearAllClick ignores
                // it.
                _ClearAll = new RelayCommand(new Action<object>(this.ClearAllClick));
            }

            return _ClearAll;
        }
    }

    public System.Windows.Input.ICommand DeleteNotification
    {
        get
        {
            if (_DeleteNotification == null)
            {
                // The bound parameter must be the NotifyIconWrapper to remove; anything else is
                // ignored.
                _DeleteNotification = new RelayCommand(new Action<object>(this.DeleteNotifcation));
            }

            return _DeleteNotification;
        }
    }

    #endregion ICommand

    #region Public Methods

    public ObservableCollection<NotifyIconWrapper> Notifications
    {
        get
        {
            // Static collection on TrayIconHost, so removals here change the list other code
            // shares.
            return (TrayIconHost.NotifiedIcons);
        }
    }

    public double WindowLeft
    {
        // Right edge of the primary screen in device-independent units.
        get { return SystemParameters.PrimaryScreenWidth; }
    }


    /// <summary>
    /// WindowFrom and WindowTo are the panel's start and end left positions: from the screen's
    /// right edge to one panel width inside it, e.g. 1920 wide gives 1920 to 1560.
    /// </summary>
    public double WindowFrom
    {
        get { return WindowLeft; }
    }

    public double WindowTo
    {
        get { return WindowLeft - WindowWidth; }
    }


    public double WindowHeight
    {
        get
        {
            // Full screen height, reduced when a visible taskbar is configured: by 30 for small
            // icons, by 50 otherwise, and not at all when auto-hide is on or the taskbar is
            // disabled. Example: 1080 with small icons gives 1050.
            double height;

            height = SystemParameters.PrimaryScreenHeight;

            if (rootModel.ssModel.EnableTaskbar)
            {
                if (!rootModel.ssModel.AutoHide)
                {
                    if (rootModel.ssModel.UseSmallIcons)
                    {
                        height -= 30;
                    }
                    else
                    {
                        height -= 50;
                    }                        
                }
            }
            return height;
        }
    }

    public double WindowWidth
    {
        get { return 360; }
    }

    private void DeleteNotifcation(object obj)
    {
        // Removal leaves the list unchanged if the item is not present, but the refresh still
        // runs.
        if (obj is NotifyIconWrapper)
        {
            NotifyIconWrapper toRemove;
            var notification = obj as NotifyIconWrapper;
            toRemove = notification;
            Notifications.Remove(toRemove);
            SetDefaultPosition();
        }
    }

    #endregion Public Method

    #region Private Methods

    private void SetDefaultPosition()
    {
        // An empty collection means there is nothing to show.
        if (Notifications.Count == 0)
        {
            NotificationPresent = false;
        }
        else
        {
            NotificationPresent = true;
        }
        
        OnPropertyChanged("NotificationPresent");
        OnPropertyChanged("Notifications");
        
        // Local copy so a concurrent removal of the last subscriber cannot null the delegate
        // between check and call.
        var handler1 = NotificationChangedEvent;
        if (handler1 != null)
        {
            handler1(this, null);
        }
    }

    private void ClearNotifications()
    {
        // SetDefaultPosition afterwards turns NotificationPresent false and fires Refreshed.
        Notifications.Clear();
        OnPropertyChanged("Notifications");
        SetDefaultPosition();
    }

    private void ClearAllClick(object obj)
    {
        ClearNotifications();
    }

    public void Refresh()
    {
        SetDefaultPosition();
    }

    public void RaiseDismissed()
    {
        // Does nothing when nobody subscribed through AddDismissed.
        var handler = HideNotificationEvent;
        if (handler == null)
        {
            return;
        }
        handler(this, null);
    }

    #endregion Private Method
}
