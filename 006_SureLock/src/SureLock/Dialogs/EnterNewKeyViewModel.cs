/*
 * Backs the licence key entry dialog. Activate rejects a blank key with a toast; otherwise it
 * upper-cases the key and hands it, together with the current key, to an ActivationService. Each
 * message that service reports is shown in a message box, and the dialog is then closed through
 * the completion handlers, which Cancel also raises.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Utility.Common;
using SureLockWin8.Model;
using SureLockWin8.ViewModel;

public sealed class LicenseActivationViewModel : ViewModelBase, IViewModel
{
    private EventHandler<EventArgs> _closeHandlers;

    public LicenseActivationViewModel(RootModel model)
    {
        rootModel = model;
    }

    public void AddCompleted(EventHandler<EventArgs> value)
    {
        _closeHandlers += value;
    }

    public void RemoveCompleted(EventHandler<EventArgs> value)
    {
        _closeHandlers -= value;
    }

    private string _renewKey;

    public string RenewKey
    {
        get { return this._renewKey; }
        set
        {
            _renewKey = value;
            OnPropertyChanged(@"RenewKey");
        }
    }

    private ICommand _cancel;

    public ICommand Cancel
    {
        get
        {
            if (_cancel == null)
            {
                _cancel = new RelayCommand(Cancel_Execute);
            }

            return _cancel;
        }
    }

    private void RequestCloseView()
    {
        // Passes null as the event args; both Cancel and the activation message listener route
        // through here.
        if (_closeHandlers != null)
            _closeHandlers(this, null);
    }


    private void Cancel_Execute(object obj)
    {
        RequestCloseView();
    }

    private ICommand _activate;

    public ICommand Activate
    {
        get
        {
            if (_activate == null)
            {
                _activate = new RelayCommand(Activate_Execute);
            }

            return _activate;
        }
    }

    private void Activate_Execute(object obj)
    {
        // IsNullOrWhiteSpace also rejects an all-space entry, so the service is never called with
        // one.
        if (string.IsNullOrWhiteSpace(RenewKey))
        {
            Toast.ShowToast(Res.getAppResString("SLP_DLG_Select_License_Key"));
            return;
        }
        var newKey = RenewKey.ToUpper();
        var aNewKeyActivation = new ActivationService(rootModel);
        // The listener receives a title and a body. A title equal to the localized error string
        // gets the error icon and anything else the information icon. The dialog closes after
        // every message, whether it reports success or failure.
        aNewKeyActivation.AddMessageListener((e, o) =>
        {
            MessageBoxImage image = e.Equals(Res.getAppResString("SLP_DLG_ERROR")) ? MessageBoxImage.Error : MessageBoxImage.Information;
            MessageBox.Show(o, e, MessageBoxButton.OK, image);
            RequestCloseView();
        });
        aNewKeyActivation.ActivateLicense(rootModel.LicKey, newKey);
    }
}
