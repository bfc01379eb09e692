/*
 * Watches for a WMI event and passes each one to a caller's callback. The constructor only builds
 * the watcher. StartWatching stores the callback, subscribes and starts the watcher, and Dispose
 * reverses those steps.
 */
using System;
using System.Management;

public sealed class WmiEventMonitor
{
    private readonly ManagementEventWatcher watcher;
    private System.Action onEvent;
    public WmiEventMonitor()
    {
        ManagementScope scope = new ManagementScope(StringTable.rq(-586887499));
        EventQuery query = new EventQuery(StringTable.rq(-586887484));
        // Passes no context, a one-second timeout and a block size of 1, so events arrive one at a
        // time instead of in batches.
        EventWatcherOptions options = new EventWatcherOptions(
            null,
            TimeSpan.FromSeconds(1),
            1);
        this.watcher = new ManagementEventWatcher(scope, query, options);
    }

    public void StartWatching(Action lockScreen)
    {
        if (null != lockScreen)
        {
            this.onEvent = lockScreen;
            this.watcher.EventArrived += this.OnEventArrived;
            this.watcher.Start();
        }
    }

    private void OnEventArrived(object sender, EventArrivedEventArgs e)
    {
        if (null != this.onEvent)
        {
            this.onEvent();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.watcher.EventArrived -= this.OnEventArrived;
            watcher.Stop();
            watcher.Dispose();
        }
    }
}
