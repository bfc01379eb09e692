using System;
using System.Windows.Input;
using Utility.Common;

/// <summary>
/// A Yes/No question; Confirmed carries EventArgs for Yes and null for No.
/// </summary>
public sealed class ConfirmationViewModel : ViewModelBase
{
    private string title;
    private string message;
    private RelayCommand yes;
    private RelayCommand no;

    public event EventHandler<EventArgs> Confirmed;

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

    public ICommand Yes
    {
        get { return yes ?? (yes = new RelayCommand(param => Confirmed?.Invoke(this, EventArgs.Empty))); }
    }

    public ICommand No
    {
        get { return no ?? (no = new RelayCommand(param => Confirmed?.Invoke(this, null))); }
    }
}
