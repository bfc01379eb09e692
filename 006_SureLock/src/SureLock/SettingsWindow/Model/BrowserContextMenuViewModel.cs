/*
 * Backs a settings page that turns five browser context-menu entries (Refresh, Stop, Back,
 * Forward, Home) on and off. Each bool property reads and writes the matching flag in the root
 * model's context-menu settings and raises a change notification. Each ListView_ command flips one
 * of those flags. Edits change the shared root model at once, and within this class only the Done
 * command writes it to file. Done then restores the parent window's title and raises Closed.
 */
using System;
using System.Windows.Input;
using SureLockWin8.Model;
using Utility.Common;

public sealed class BrowserContextMenuViewModel : ViewModelBase, IViewModel
{
    public event EventHandler<EventArgs> Closed;
    private MainMenuViewModel _previousWindow;
    private ICommand _oKCommand;
    private ICommand _cancelCommand;
    private ICommand _backCommand;
    private ICommand _forwardCommand;
    private ICommand _homeCommand;
    private ICommand _doneCommand;
    private string _prevTitle;

    /// <summary>
    /// Blanks the parent menu's title while this page is open and keeps the old text in _prevTitle
    /// so backToListView can put it back. With a null previousWindow both steps are skipped, and no
    /// title is restored later.
    /// </summary>
    public BrowserContextMenuViewModel(RootModel model, MainMenuViewModel previousWindow)
    {
        rootModel = model;
        if (previousWindow != null)
        {
            _previousWindow = previousWindow;
            _prevTitle = previousWindow.TitleText;
            previousWindow.TitleText = "";
        }
    }

    public ICommand ListView_Refresh
    {
        // The command is built on first read and cached, so the bound view always gets the same
        // object. _oKCommand holds the Refresh toggle, not an OK action.
        get { return _oKCommand ?? (_oKCommand = new RelayCommand(Listview_RefreshClicked)); }
    }

    /// <summary>
    /// Writes the whole root model, including every flag toggled on this page, through
    /// AppHelpers.SaveModelToFile before closing. The toggles before this point changed the model
    /// only in memory.
    /// </summary>
    private void donePerformAction()
    {
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        backToListView();
    }

    /// <summary>
    /// The title is restored before Closed is raised, so listeners that react to the close see the
    /// parent with its original title. Closed is raised with null event args.
    /// </summary>
    private void backToListView()
    {
        if (_previousWindow != null)
        {
            _previousWindow.TitleText = _prevTitle;
        }

        if (Closed != null)
        {
            Closed(this, null);
        }
    }

    private void ToggleRefresh()
    {
        Refresh = !Refresh;
    }

    private void ToggleStop()
    {
        Stop = !Stop;
    }

    private void ToggleBack()
    {
        Back = !Back;
    }

    private void ToggleForward()
    {
        Forward = !Forward;
    }

    private void ToggleHome()
    {
        Home = !Home;
    }

    /// <summary>
    /// Like the other four flags, this has no backing field. The getter reads the model each time,
    /// so the view and any other holder of the same root model see one value.
    /// </summary>
    public bool Refresh
    {
        get { return rootModel.browserSettings.DisplaySettingsModel.ContextMenuSettings.Refresh; }
        set
        {
            rootModel.browserSettings.DisplaySettingsModel.ContextMenuSettings.Refresh = value;
            OnPropertyChanged("Refresh");
        }
    }

    public bool Stop
    {
        get { return rootModel.browserSettings.DisplaySettingsModel.ContextMenuSettings.Stop; }
        set
        {
            rootModel.browserSettings.DisplaySettingsModel.ContextMenuSettings.Stop = value;
            OnPropertyChanged("Stop");
        }
    }

    public bool Back
    {
        get { return rootModel.browserSettings.DisplaySettingsModel.ContextMenuSettings.Back; }
        set
        {
            rootModel.browserSettings.DisplaySettingsModel.ContextMenuSettings.Back = value;
            OnPropertyChanged("Back");
        }
    }

    public bool Forward
    {
        get { return rootModel.browserSettings.DisplaySettingsModel.ContextMenuSettings.Forward; }
        set
        {
            rootModel.browserSettings.DisplaySettingsModel.ContextMenuSettings.Forward = value;
            OnPropertyChanged("Forward");
        }
    }

    public bool Home
    {
        get { return rootModel.browserSettings.DisplaySettingsModel.ContextMenuSettings.Home; }
        set
        {
            rootModel.browserSettings.DisplaySettingsModel.ContextMenuSettings.Home = value;
            OnPropertyChanged("Home");
        }
    }

    private void Listview_RefreshClicked(object parameter)
    {
        ToggleRefresh();
    }

    private void Listview_StopClicked(object parameter)
    {
        ToggleStop();
    }

    private void Listview_BackClicked(object parameter)
    {
        ToggleBack();
    }

    public ICommand ListView_Stop
    {
        // _cancelCommand holds the Stop toggle command.
        get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(Listview_StopClicked)); }
    }

    public ICommand ListView_Back
    {
        get { return _backCommand ?? (_backCommand = new RelayCommand(Listview_BackClicked)); }
    }

    public ICommand ListView_Forward
    {
        get { return _forwardCommand ?? (_forwardCommand = new RelayCommand(x => ToggleForward())); }
    }

    public ICommand ListView_Home
    {
        get { return _homeCommand ?? (_homeCommand = new RelayCommand(x => ToggleHome())); }
    }

    public ICommand ListView_Done
    {
        get { return _doneCommand ?? (_doneCommand = new RelayCommand(x => donePerformAction())); }
    }
}
