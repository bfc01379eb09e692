/*
 * Handles the single-app-mode setting and its message dialog. The setting is read from and written
 * to the shared root model. Turning the mode on goes through the CheckBoxState setter. It is
 * accepted only when AppHelpers reports a single hidden category, and either way a message is
 * shown. ShowMessage disables the parent by turning ParentEnabled off until the dialog's closed
 * event turns it back on. The Done command saves the root model and then raises the done event to
 * subscribers.
 */
#region

using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using SureLockWin8.Model;
using Utility;
using Utility.Common;

#endregion

public sealed class SingleAppModeViewModel : ViewModelBase, IViewModel
{
    private EventHandler<EventArgs> _done;

    private double ScreenWidth;

    public static Process externalProcess;

    public MessageBoxViewModel messageBox;

    public SingleAppModeViewModel(RootModel e)
    {
        ScreenWidth = SystemParameters.PrimaryScreenWidth;
        rootModel = e;
    }

    public void AddDoneHandler(EventHandler<EventArgs> handler)
    {
        _done += handler;
    }

    public void RemoveDoneHandler(EventHandler<EventArgs> handler)
    {
        _done -= handler;
    }

    private bool _parentEnabled = true;

    public bool ParentEnabled
    {
        get { return _parentEnabled; }
        set
        {
            _parentEnabled = value;
            OnPropertyChanged(StringTable.rq(-586895978));
        }
    }

    /// <summary>
    /// The getter reads the model directly, so nothing is cached here. When turning on is refused,
    /// the model stays false. The change notification is still raised so that a bound checkbox
    /// reads the model again and shows its real value.
    /// </summary>
    public bool CheckBoxState
    {
        get { return rootModel.singleAppModel.SingleAppMode; }
        set
        {
            if (value)
            {
                if (AppHelpers.HasSingleHiddenCategory(rootModel))
                {
                    rootModel.singleAppModel.SingleAppMode = value;
                    ShowMessage(ResourceLoader.GetString("SingleAppMessage"));
                }
                else
                {
                    ShowMessage(ResourceLoader.GetString("BrowserSettingMessage"));
                }
            }
            else
            {
                rootModel.singleAppModel.SingleAppMode = value;
            }
            OnPropertyChanged("CheckBoxState");
        }
    }

    public ICommand ListView_SingleAppMode
    {
        get { return _listView_SingleAppMode ?? (_listView_SingleAppMode = new RelayCommand(Execute_ListView_SingleAppMode)); }
    }

    /// <summary>
    /// Each assignment subscribes message_box_Closed on the new instance and sets its title. The
    /// value must not be null, or the setter throws.
    /// </summary>
    public MessageBoxViewModel messageBoxViewModel
    {
        set
        {
            messageBox = value;
            messageBox.AddClosedHandler(message_box_Closed);
            messageBox.Title = ResourceLoader.GetString("ApplicationName");

            OnPropertyChanged("messageBoxViewModel");
        }
        get { return messageBox; }
    }

    private Visibility _messageBoxVisible = Visibility.Hidden;

    public Visibility MessageBoxVisible
    {
        get { return _messageBoxVisible; }
        set
        {
            _messageBoxVisible = value;
            OnPropertyChanged("MessageBoxVisible");
        }
    }

    /// <summary>
    /// Reverses what ShowMessage did: it hides the dialog and re-enables the parent view.
    /// </summary>
    private void message_box_Closed(object sender, EventArgs e)
    {
        MessageBoxVisible = Visibility.Hidden;
        ParentEnabled = true;
    }

    private void ListView_SingleAppMode_Executed()
    {
        // The toggle goes through the CheckBoxState setter, so a click that turns the mode on
        // meets the same hidden-category check as a direct set.
        CheckBoxState ^= true;
    }

    /// <summary>
    /// A new dialog view model is built for each message. Only the current instance is kept in
    /// messageBox.
    /// </summary>
    public void ShowMessage(string message)
    {
        var messageBoxView = new MessageBoxViewModel();
        messageBoxView.Message = message;
        messageBoxViewModel = messageBoxView;
        ParentEnabled = false;
        MessageBoxVisible = Visibility.Visible;
    }

    public ICommand Done { get { return _doneCommand ?? (_doneCommand = new RelayCommand(Execute_ListView_Done)); } }

    /// <summary>
    /// The model is saved before subscribers are told, so a handler that closes this view sees the
    /// saved state. The event arguments passed are null.
    /// </summary>
    private void ListView_Done_Executed()
    {
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        if (_done != null)
        {
            _done(this, null);
        }
    }

    private RelayCommand _doneCommand;

    private void Execute_ListView_Done(object obj)
    {
        ListView_Done_Executed();
    }

    private RelayCommand _listView_SingleAppMode;

    private void Execute_ListView_SingleAppMode(object obj)
    {
        ListView_SingleAppMode_Executed();
    }
}
