using System;
using System.Windows.Input;
using Utility.Common;

/// <summary>
/// A message with an OK button; its callers listen to its closing under several names.
/// </summary>
public class MessageBoxViewModel : ViewModelBase, IViewModel
{
    private string title;
    private string message;
    private EventHandler<EventArgs> closed;
    private RelayCommand okCommand;

    public string Title
    {
        get { return title; }
        set { title = value; OnPropertyChanged("Title"); }
    }

    public string Message
    {
        get { return message; }
        set { message = value; OnPropertyChanged("Message"); }
    }

    public event EventHandler<EventArgs> RequestClose { add { closed += value; } remove { closed -= value; } }

    public event EventHandler<EventArgs> Done { add { closed += value; } remove { closed -= value; } }

    public event EventHandler<EventArgs> UnLoaded { add { closed += value; } remove { closed -= value; } }

    public void AddChangedHandler(EventHandler<EventArgs> handler) { closed += handler; }

    public void AddClosedHandler(EventHandler<EventArgs> handler) { closed += handler; }

    public void AddCompleted(EventHandler<EventArgs> handler) { closed += handler; }

    public ICommand OK
    {
        get { return okCommand ?? (okCommand = new RelayCommand(param => closed?.Invoke(this, EventArgs.Empty))); }
    }

    public event EventHandler<EventArgs> IsEditMessageBoxVisible { add { closed += value; } remove { closed -= value; } }
}
