/*
 * Exposes the shared tray icon collection to bindings and re-raises TrayIcons whenever the icon
 * host reports a change. RemoveClosedIcons prunes icons whose window no longer exists.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Utility.Common;
using SureLockWin8.Model;
using Views;

public sealed class TrayIconsViewModel : ViewModelBase
{
    public TrayIconsViewModel(RootModel model)
    {
        rootModel = model;

        // When no host instance exists yet, no change handler is registered and this view model is
        // never told of changes.
        if (TrayIconHost.Instance != null)
            TrayIconHost.Instance.AddChangeHandler(NotifyTrayChanged);
    }

    public ObservableCollection<NotifyIconWrapper> TrayIcons
    {
        get { return TrayIconHost.Icons; }
    }

    public void RemoveClosedIcons()
    {
        // Walks from the end so that removing an item does not shift the indexes still to be
        // visited. For example, with three icons, removing index 2 leaves indexes 1 and 0
        // unchanged.
        for (int i = TrayIcons.Count - 1; i >= 0; i--)
        {
            NotifyIconWrapper iconInfo = TrayIcons[i];

            if (!Win32.IsWindow(new System.IntPtr((long)iconInfo.GetWindowHandle())))
            {
                TrayIcons.Remove(iconInfo);
            }
        }
    }

    public void NotifyTrayChanged()
    {
        OnPropertyChanged(@"TrayIcons");
    }
}
