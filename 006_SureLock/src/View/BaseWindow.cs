namespace SureLockWin8.View
{
    /// <summary>
    /// The dialog window of the SureLockWin8 views: closes when its view model is done (Views.DialogWindowBase).
    /// </summary>
    public class BaseWindow : Views.DialogWindowBase
    {
    }
}
