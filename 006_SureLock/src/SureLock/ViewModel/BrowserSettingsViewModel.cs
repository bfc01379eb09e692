using System;
using System.Windows.Input;
using SureLockWin8.Model;
using Utility.Common;

/// <summary>
/// The browser settings page of the settings menu (BrowserSettingsView): user agent, tabbed browsing and the maximum
/// number of tabs, context menu items and default zoom, which SureFox reads from the settings file.
/// </summary>
public sealed class BrowserSettingsViewModel : ViewModelBase, IViewModel
{
    private EventHandler<EventArgs> finished;
    private MainMenuViewModel mainMenu;
    private string mainMenuTitle;
    private bool listEnabled = true;
    private BrowserAgentViewModel agent;
    private MaxTabsViewModel maxTabs;
    private BrowserContextMenuViewModel contextMenu;
    private IconSizeViewModel zoom;
    private RelayCommand userAgentCommand, maxTabsCommand, contextMenuCommand, zoomCommand, doneCommand;

    public BrowserSettingsViewModel(RootModel model, MainMenuViewModel mainMenu)
    {
        rootModel = model;
        if (mainMenu != null)
        {
            this.mainMenu = mainMenu;
            mainMenuTitle = mainMenu.TitleText;
            mainMenu.TitleText = "Browser Settings";
        }
    }

    public void AddFinished(EventHandler<EventArgs> handler) { finished += handler; }

    public void RemoveFinished(EventHandler<EventArgs> handler) { finished -= handler; }

    public bool ListEnabled
    {
        get { return listEnabled; }
        set { listEnabled = value; OnPropertyChanged("ListEnabled"); }
    }

    public bool EnableTabBrowsing
    {
        get { return rootModel.browserSettings.DisplaySettingsModel.EnableTabBrowsing; }
        set { rootModel.browserSettings.DisplaySettingsModel.EnableTabBrowsing = value; OnPropertyChanged("EnableTabBrowsing"); }
    }

    public BrowserAgentViewModel browserAgentViewModel { get { return agent; } }
    public MaxTabsViewModel maxTabsViewModel { get { return maxTabs; } }
    public BrowserContextMenuViewModel contextMenuViewModel { get { return contextMenu; } }
    public IconSizeViewModel zoomViewModel { get { return zoom; } }

    public bool BrowserAgentVisible { get { return agent != null; } }
    public bool MaxTabsVisible { get { return maxTabs != null; } }
    public bool ContextMenuVisible { get { return contextMenu != null; } }
    public bool ZoomVisible { get { return zoom != null; } }

    public ICommand ListView_UserAgent
    {
        get { return userAgentCommand ?? (userAgentCommand = new RelayCommand(p => { agent = new BrowserAgentViewModel(rootModel); agent.AddClosed(DialogClosed); DialogOpened(); })); }
    }

    public ICommand ListView_MaxTabs
    {
        get { return maxTabsCommand ?? (maxTabsCommand = new RelayCommand(p => { maxTabs = new MaxTabsViewModel(rootModel); maxTabs.AddCompleted(DialogClosed); DialogOpened(); WindowManager.LaunchTouchKeyboard(rootModel); })); }
    }

    public ICommand ListView_ContextMenu
    {
        get { return contextMenuCommand ?? (contextMenuCommand = new RelayCommand(p => { contextMenu = new BrowserContextMenuViewModel(rootModel, mainMenu); contextMenu.Closed += DialogClosed; DialogOpened(); })); }
    }

    public ICommand ListView_Zoom
    {
        get { return zoomCommand ?? (zoomCommand = new RelayCommand(p => { zoom = new IconSizeViewModel(rootModel); zoom.AddClosedHandler(DialogClosed); DialogOpened(); })); }
    }

    public ICommand ListView_Done
    {
        get { return doneCommand ?? (doneCommand = new RelayCommand(p => Done())); }
    }

    private void DialogOpened()
    {
        ListEnabled = false;
        RaiseDialogProperties();
    }

    private void DialogClosed(object sender, EventArgs e)
    {
        agent = null;
        maxTabs = null;
        contextMenu = null;
        zoom = null;
        ListEnabled = true;
        RaiseDialogProperties();
    }

    private void RaiseDialogProperties()
    {
        foreach (string name in new[] { "browserAgentViewModel", "maxTabsViewModel", "contextMenuViewModel", "zoomViewModel",
            "BrowserAgentVisible", "MaxTabsVisible", "ContextMenuVisible", "ZoomVisible" })
        {
            OnPropertyChanged(name);
        }
    }

    // Done saves the settings file (SureFox reads the BrowserSettings element) and closes the page.
    private void Done()
    {
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        if (mainMenu != null)
        {
            mainMenu.TitleText = mainMenuTitle;
        }
        if (finished != null)
        {
            finished(this, null);
        }
    }
}
