using System;

/// <summary>
/// A view model that asks its window (App.Views.CenteredWindowBase) to close.
/// </summary>
public interface IRefreshable
{
    event EventHandler<EventArgs> CloseRequested;
}
