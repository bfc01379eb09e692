using System;
using System.Windows.Input;
using Utility.Common;

/// <summary>
/// Yes/No question shown inside a dialog; its handlers get non-null args for Yes and null for No.
/// </summary>
public sealed class ConfirmationViewModel : ViewModelBase
{
    private string title;
    private string message;
    private RelayCommand ok;
    private RelayCommand cancel;

    public event EventHandler Confirmed;

    public void AddOkButtonCommandExecuted(EventHandler handler)
    {
        Confirmed += handler;
    }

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

    public ICommand OK
    {
        get { return ok ?? (ok = new RelayCommand(param => Confirmed?.Invoke(this, EventArgs.Empty))); }
    }

    public ICommand Cancel
    {
        get { return cancel ?? (cancel = new RelayCommand(param => Confirmed?.Invoke(this, null))); }
    }
}
