using System;
using System.Threading;
using SureLockWin8.Model;
using System.Windows.Input;
using Utility.Common;

#region Import Options

/// <summary>
/// View model for import options
/// </summary>
public sealed class ImportViewModel : ViewModelBase
{
    #region events and commands

    private EventHandler<EventArgs> importCompleted;

    private String importFile;

    private RelayCommand _ok;

    #endregion

    /// <summary>
    /// Constructor for ImportViewModel class
    /// </summary>
    /// <param name="lmodel"></param>
    public ImportViewModel(RootModel lmodel)
    {
        rootModel = lmodel;
    }

    /// <summary>
    /// Registers a handler that is invoked when OK is clicked
    /// </summary>
    /// <param name="handler"></param>
    public void AddImportCompleted(EventHandler<EventArgs> handler)
    {
        // The handler is added without a lock. The loop reads the current delegate list, builds
        // the combined list, and stores it only if no other thread replaced the field in the
        // meantime.
        EventHandler<EventArgs> current = importCompleted;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            EventHandler<EventArgs> combined = (EventHandler<EventArgs>)Delegate.Combine(previous, handler);
            // CompareExchange returns the value it actually found. If that differs from previous,
            // another add or remove got there first, and the loop retries with the newer list.
            current = Interlocked.CompareExchange(ref importCompleted, combined, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Unregisters a handler that is invoked when OK is clicked
    /// </summary>
    /// <param name="handler"></param>
    public void RemoveImportCompleted(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> current = importCompleted;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            // Delegate.Remove returns null once the last handler is gone. That leaves
            // importCompleted null, so OkClicked then raises nothing.
            EventHandler<EventArgs> remaining = (EventHandler<EventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref importCompleted, remaining, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Import file name
    /// </summary>
    public String ImportFileName
    {
        get { return importFile; }
        set
        {
            importFile = value;
            OnPropertyChanged("ImportFileName");
        }
    }

    /// <summary>
    /// Initializes the import settings request from the view
    /// </summary>
    /// <param name="lmodel"></param>
    public void LoadSettings(RootModel lmodel)
    {
        rootModel = lmodel;
        // Goes through the property so the bound view is notified of the loaded name.
        ImportFileName = rootModel.ssModel.ImportFileName;
    }

    /// <summary>
    /// Ok button command in the error dialog
    /// </summary>
    public ICommand Ok
    {
        get
        {
            if (_ok == null)
                _ok = new RelayCommand((param) => OkClicked());

            return _ok;
        }
    }

    /// <summary>
    /// Sends a signal when OK is clicked.
    /// </summary>
    void OkClicked()
    {
        //signal that a button has been clicked
        if (importCompleted != null)
            importCompleted(this, null);
    }
}

#endregion
