using System;

namespace App.Views
{
    /// <summary>
    /// A view model that asks its window (CenteredWindowBase) to close.
    /// </summary>
    public interface IRefreshable
    {
        event EventHandler<EventArgs> CloseRequested;
    }
}
