/*
 * Backs the activation info dialog. Cancel raises Closed, while Activate first raises Closed and
 * then calls every registered ActivatedHandler with true. IsSubscription reads the license info
 * held by rootModel.
 */
using System;
using System.Windows.Input;
using Utility.Common;

public sealed class SubscriptionViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SubscriptionViewModel(SureLockWin8.Model.RootModel rootModel)
    {
        this.rootModel = rootModel;   
    }

    #region methods


    /// <summary>
    /// Handle the cancel command
    /// </summary>
    /// <param name="obj"></param>
    private void CancelClicked(object obj)
    {
        ///calling closing event to close this app detail
        if (this.Closed != null)
        {
            this.Closed(this, null);
        }
    }

    /// <summary>
    /// Determines if this activate info detail if for a subscription activation
    /// </summary>
    public bool IsSubscription
    {
        // False when no license info is loaded; otherwise true only for the SUBSCRIPTION license
        // type.
        get { return this.rootModel.LicKeyInfo != null && this.rootModel.LicKeyInfo.license_Type == Utility.Enum.LicenseType.SUBSCRIPTION; }
    }

    private void OnActivateEventClicked()
    {
        // The dialog is closed before the handlers run, and they are always passed true, whatever
        // IsSubscription returns.
        CancelClicked(null);
        if (this.activateClicked != null)
        {
            this.activateClicked(true);
        }
    }

    #endregion

    #region Cancel button
   
    private RelayCommand cancel;
    public ICommand Cancel
    {
        get
        {
            if (cancel == null)
                cancel = new RelayCommand(CancelClicked);
            return cancel;
        }
    }

    #endregion
   
    #region events  
    

    public event EventHandler<EventArgs> Closed;

    public delegate void ActivatedHandler(bool subscription);
    /// <summary>
    /// Multicast delegate filled through AddActivatedHandler and emptied through
    /// RemoveActivatedHandler; while it is null, Activate only closes the dialog.
    /// </summary>
    private ActivatedHandler activateClicked;

    public void AddActivatedHandler(ActivatedHandler handler)
    {
        activateClicked += handler;
    }

    public void RemoveActivatedHandler(ActivatedHandler handler)
    {
        activateClicked -= handler;
    }

    #endregion


    #region Activate Button

    private RelayCommand activate;
    public ICommand Activate
    {
        get
        {
            if (activate == null)
                activate = new RelayCommand(p =>
                {
                    this.OnActivateEventClicked();
                });
            return activate;
        }
    }

    #endregion
}
