using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Model;

/// <summary>
/// Picks the allowed application or website that SureLock brings up on idle timeout (IsIdleTimeoutApp /
/// IsIdleTimeoutWebsite); none selected means the open applications are only closed.
/// </summary>
public sealed class IdleTimeoutApplicationViewModel : ViewModelBase
{
    private EventHandler<EventArgs> closeRequested;
    private RelayCommand ok;
    private RelayCommand cancel;

    public IdleTimeoutApplicationViewModel(RootModel model)
    {
        rootModel = model;
        IdleTimeoutApplications = rootModel.allowedAppsModel.allowedapps.Cast<object>().Concat(rootModel.allowedWebsitesModel.allowedWebsites).ToList();
        SelectedIndex = IdleTimeoutAppCheckVariable();
    }

    public List<object> IdleTimeoutApplications { get; private set; }

    public List<string> Names
    {
        get
        {
            return IdleTimeoutApplications.Select(item => item is ApplicationSettingsModel ? AppHelpers.ExtractDisplayName(((ApplicationSettingsModel)item).ExePath) : ((WebsiteSettingsModel)item).Name).ToList();
        }
    }

    public int SelectedIndex { get; set; }

    public ICommand OK
    {
        get { return ok ?? (ok = new RelayCommand(param => Select())); }
    }

    public ICommand Cancel
    {
        get { return cancel ?? (cancel = new RelayCommand(param => Close())); }
    }

    public void RegisterCloseRequested(EventHandler<EventArgs> handler)
    {
        closeRequested += handler;
    }

    /// <summary>
    /// Index of the idle timeout application in IdleTimeoutApplications; -1 when none is selected, -2 when there is
    /// no allowed application or website.
    /// </summary>
    public int IdleTimeoutAppCheckVariable()
    {
        if (IdleTimeoutApplications.Count == 0)
            return -2;
        return IdleTimeoutApplications.FindIndex(item => item is ApplicationSettingsModel ? ((ApplicationSettingsModel)item).IsIdleTimeoutApp : ((WebsiteSettingsModel)item).IsIdleTimeoutWebsite);
    }

    private void Select()
    {
        for (int i = 0; i < IdleTimeoutApplications.Count; i++)
        {
            if (IdleTimeoutApplications[i] is ApplicationSettingsModel)
                ((ApplicationSettingsModel)IdleTimeoutApplications[i]).IsIdleTimeoutApp = i == SelectedIndex;
            else
                ((WebsiteSettingsModel)IdleTimeoutApplications[i]).IsIdleTimeoutWebsite = i == SelectedIndex;
        }
        Close();
    }

    private void Close()
    {
        if (closeRequested != null)
            closeRequested(this, EventArgs.Empty);
    }
}
