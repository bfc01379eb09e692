using System;

/// <summary>
/// Extension helpers that raise an event only when it has subscribers.
/// </summary>
internal static class EventRaiser
{
    public delegate T EventArgsFactory<T>() where T : EventArgs;

    /// <summary>
    /// Raises this EventHandler
    /// </summary>
    public static void RaiseEvent(this EventHandler e, object sender)
    {
        if (e != null)
        {
            e(sender, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Raises this EventHandler.
    /// </summary>
    public static void RaiseEvent(this EventHandler<EventArgs> e, object sender)
    {
        RaiseEvent<EventArgs>(e, sender, EventArgs.Empty);
    }

    /// <summary>
    /// Raises this EventHandler.
    /// </summary>
    /// <typeparam name="T">The EventArgs Type</typeparam>
    public static void RaiseEvent<T>(this EventHandler<T> e, object sender, T args) where T : EventArgs
    {
        // The parameter already holds a snapshot of the caller's delegate, so an unsubscribe
        // elsewhere cannot null it between the check and the call.
        EventHandler<T> copy = e;
        if (e != null)
        {
            copy(sender, args);
        }
    }

    /// <summary>
    /// Raises this EventHandler
    /// </summary>
    /// <typeparam name="T">The EventArgs Type</typeparam>
    public static void RaiseEventWithFactory<T>(this EventHandler<T> e, object sender, EventArgsFactory<T> argsFactory) where T : EventArgs
    {
        EventHandler<T> copy = e;
        if (e != null)
        {
            // The factory runs only when there are subscribers, so no args are built for an event
            // nobody handles.
            copy(sender, argsFactory());
        }
    }
}
