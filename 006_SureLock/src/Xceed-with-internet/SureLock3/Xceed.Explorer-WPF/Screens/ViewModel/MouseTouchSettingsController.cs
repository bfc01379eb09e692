/*
 * Backs the mouse, touch and keyboard settings popup. Two checkbox properties read and write the
 * mouse filtering flags on the shared RootModel directly, and list-row commands toggle them
 * through those properties so the view is notified. While open, it replaces the parent menu's
 * title. Done saves the model to file, restores the saved title and raises the finished event for
 * the owner. Edits reach rootModel at once but are written to disk only when Done runs.
 */
using System;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Logger;

public sealed class MouseSettingsViewModel : ViewModelBase
{
    #region Data members

    private string _TitleText;

    /// <summary>
    /// Parent menu whose title is swapped while this popup is open; stays null if none was given,
    /// and then no title is changed or restored.
    /// </summary>
    private MainMenuViewModel _popupControl;

    private event EventHandler<EventArgs> DoneEvent;

    private RelayCommand _Done;

    private RelayCommand _Listview_MouseWheelScroll;

    private RelayCommand _Listview_RightButtonClick;

    #endregion Data members


    #region c'tor

    /// <summary>
    /// class contructor 
    /// </summary>
    public MouseSettingsViewModel(RootModel rootModelParam, MainMenuViewModel popupBaseControl)
    {
        // rootModel is declared in ViewModelBase; the properties below edit it in place.
        rootModel = rootModelParam;

        if (popupBaseControl != null)
        {
            _popupControl = popupBaseControl;
            // The previous title is kept so DoneClick can put it back.
            _TitleText = popupBaseControl.TitleText;
            popupBaseControl.TitleText = "Mouse & Touch & Keyboard Settings";
        }
    }
    #endregion c'tor


    #region Add/Remove Event handler

    public void AddFinished(EventHandler<EventArgs> e)
    {
        // Lock-free add via compare-and-swap: retried until the field still holds the delegate
        // that was read.
        EventHandler<EventArgs> handler = DoneEvent;
        EventHandler<EventArgs> comparand;
        do
        {
            comparand = handler;
            EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate
                .Combine(comparand, e);
            handler = System.Threading.Interlocked.CompareExchange(
                ref DoneEvent, newHandler, comparand);
        }
        while (handler != comparand);
    }

    public void RemoveFinished(EventHandler<EventArgs> e)
    {
        // Same retry loop for removal; removing a handler that was never added leaves the list
        // unchanged.
        EventHandler<EventArgs> handler = DoneEvent;
        EventHandler<EventArgs> comparand;
        do
        {
            comparand = handler;
            EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate
                .Remove(comparand, e);
            handler = System.Threading.Interlocked.CompareExchange(
                ref DoneEvent, newHandler, comparand);
        }
        while (handler != comparand);
    }

    #endregion Add/Remove

    #region Properties

   
    public bool RightMouseButtonCheck
    {
        get
        {
            // No local copy: the getter reads rootModel.mouseFiltering each time, so it shows the
            // model's current value.
            return rootModel.mouseFiltering.rightMouseButton;
        }
        set
        {
            rootModel.mouseFiltering.rightMouseButton = value;
            OnPropertyChanged("RightMouseButtonCheck");
        }
    }

    public bool MouseWheelScrollCheck
    {
        get
        {
            return rootModel.mouseFiltering.mouseWheelScroll;
        }
        set
        {
            rootModel.mouseFiltering.mouseWheelScroll = value;
            OnPropertyChanged("MouseWheelScrollCheck");
        }
    }
 

    #endregion Properties

    #region ICommand

    public System.Windows.Input.ICommand Done
    {
        get
        {
            if (_Done == null)
            {
                // Created once on first read and cached for all bindings.
                _Done = new RelayCommand(new Action<object>(sender => this.DoneClick()));
            }

            return _Done;
        }
    }
    private void DoneClick()
    {
        Logger.LogMessage("Saving mouse filtering settings");

        // Saving comes before the title restore and the event, so owners reacting to DoneEvent see
        // the settings already on disk; an exception here skips both.
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        if (_popupControl != null)
        {
            _popupControl.TitleText = _TitleText;
        }

        var handler1 = DoneEvent;
        if (handler1 != null)
        {
            handler1(this, null);
        }

        Logger.LogMessage("Saved mouse filtering settings");
    }

    public System.Windows.Input.ICommand Listview_MouseWheelScroll
    {
        get
        {
            if (_Listview_MouseWheelScroll == null)
            {
                _Listview_MouseWheelScroll = new RelayCommand(new Action<object>(sender => this.ListViewMouseWheelScroll()));
            }

            return _Listview_MouseWheelScroll;
        }
    }
    private void ListViewMouseWheelScroll()
    {
        // Toggling through the property rather than the field raises the change notification for
        // the bound checkbox.
        MouseWheelScrollCheck = !MouseWheelScrollCheck;
    }

    public System.Windows.Input.ICommand Listview_RightButtonClick
    {
        get
        {
            if (_Listview_RightButtonClick == null)
            {
                _Listview_RightButtonClick = new RelayCommand(new Action<object>(
                    sender =>
                    {
                        this.ListViewRightButtonClick();
                    }));
            }

            return _Listview_RightButtonClick;
        }
    }

    private void ListViewRightButtonClick()
    {
        RightMouseButtonCheck = !RightMouseButtonCheck;
    }

    #endregion ICommand
}
