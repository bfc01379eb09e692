using System;
using System.Linq;
using System.Reflection;

/// <summary>
/// Marks the view models of SureLock's dialogs and pages; each one names its own close event.
/// </summary>
public interface IViewModel
{
}

public static class ViewModelCloseEvents
{
    // The names under which the view models raise "done, close me".
    private static readonly string[] names = { "Completed", "RequestClose", "Closed", "Done", "Finished", "Confirmed", "CloseRequested", "Refreshed", "Change" };

    /// <summary>
    /// Calls handler when the view model reports that it is done (hosts such as Views.DialogWindowBase close then).
    /// </summary>
    public static void AddCompletedListener(this IViewModel viewModel, EventHandler<EventArgs> handler)
    {
        foreach (string name in names)
        {
            EventInfo info = viewModel.GetType().GetEvent(name);
            if (info != null && info.EventHandlerType == typeof(EventHandler<EventArgs>))
            {
                info.AddEventHandler(viewModel, handler);
                return;
            }
            MethodInfo add = viewModel.GetType().GetMethods().FirstOrDefault(m => m.Name.StartsWith("Add" + name)
                && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(EventHandler<EventArgs>));
            if (add != null)
            {
                add.Invoke(viewModel, new object[] { handler });
                return;
            }
        }
    }

    public static void AddClosed(this IViewModel viewModel, EventHandler<EventArgs> handler)
    {
        AddCompletedListener(viewModel, handler);
    }
}
