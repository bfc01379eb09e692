using System;
using System.Windows.Input;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Enum;

/// <summary>
/// Picks the on-screen keyboard that SureLock brings up (ssModel.TouchKeyboard): none, the touch keyboard or OSK.
/// </summary>
public sealed class TouchKeyboardViewModel : ViewModelBase
{
    private EventHandler<EventArgs> closedHandlers;
    private RelayCommand ok;
    private RelayCommand cancel;

    public TouchKeyboardViewModel(RootModel model)
    {
        rootModel = model;
        Keyboard = rootModel.ssModel.TouchKeyboard;
    }

    public TouchKeyboardType Keyboard { get; set; }

    public bool None
    {
        get { return Keyboard == TouchKeyboardType.None; }
        set { if (value) Keyboard = TouchKeyboardType.None; }
    }

    public bool Default
    {
        get { return Keyboard == TouchKeyboardType.Default; }
        set { if (value) Keyboard = TouchKeyboardType.Default; }
    }

    public bool OSK
    {
        get { return Keyboard == TouchKeyboardType.OSK; }
        set { if (value) Keyboard = TouchKeyboardType.OSK; }
    }

    public ICommand OK
    {
        get { return ok ?? (ok = new RelayCommand(param => { rootModel.ssModel.TouchKeyboard = Keyboard; Close(); })); }
    }

    public ICommand Cancel
    {
        get { return cancel ?? (cancel = new RelayCommand(param => Close())); }
    }

    public void AddClosedHandler(EventHandler<EventArgs> handler)
    {
        closedHandlers += handler;
    }

    public void RemoveClosedHandler(EventHandler<EventArgs> handler)
    {
        closedHandlers -= handler;
    }

    private void Close()
    {
        if (closedHandlers != null)
            closedHandlers(this, EventArgs.Empty);
    }
}
