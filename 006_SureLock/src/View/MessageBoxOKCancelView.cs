namespace Views
{
    /// <summary>
    /// The hotspot's message window: a MessageBoxWindow (MessageBoxViewModel has only OK).
    /// </summary>
    public class MessageBoxOKCancelView : MessageBoxWindow
    {
    }
}
