/*
 * Keeps a list of handlers that take two integers and calls each of them, in registration order,
 * when Raise is called. Handlers are added and removed through a lock-free compare-and-swap loop,
 * so concurrent registrations do not overwrite each other. The class is exposed to COM and demands
 * full trust from callers.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;

#nullable disable

[ComVisible(true)]
[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
public sealed class EventSource
{
  private EventSource.IntPairHandler handlers;

  public void AddHandler(EventSource.IntPairHandler handler)
  {
    EventSource.IntPairHandler left = this.handlers;
    EventSource.IntPairHandler current;
    do
    {
      current = left;
      EventSource.IntPairHandler combined = (EventSource.IntPairHandler) Delegate.Combine((Delegate) current, (Delegate) handler);
      left = Interlocked.CompareExchange<EventSource.IntPairHandler>(ref this.handlers, combined, current);
    }
    while (left != current);
  }

  public void RemoveHandler(EventSource.IntPairHandler handler)
  {
    EventSource.IntPairHandler left = this.handlers;
    EventSource.IntPairHandler current;
    do
    {
      current = left;
      EventSource.IntPairHandler remaining = (EventSource.IntPairHandler) Delegate.Remove((Delegate) current, (Delegate) handler);
      left = Interlocked.CompareExchange<EventSource.IntPairHandler>(ref this.handlers, remaining, current);
    }
    while (left != current);
  }

  public void Raise(int first, int second)
  {
    // With no handlers registered, Raise does nothing.
    if (this.handlers == null)
      return;
    this.handlers.Invoke(first, second);
  }

  public delegate void IntPairHandler(int p0, int p1);
}
