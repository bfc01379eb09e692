using System;
using System.Windows.Input;
using Utility.Common;
using Utility.ModelObjects;
using SureLockWin8.Model;
using System.Collections.ObjectModel;
using Utility.Logger;
using System.Windows;
using System.Threading;

#region CloudImportViewModel2

/// <summary>
/// Class to configure the auto importing of security and configuration settings
/// </summary>
public sealed class CloudImportViewModel2 : ViewModelBase, IViewModel
{

    #region attributes

    private EventHandler<EventArgs> completed;

    private string titleMessage;
    private MainMenuViewModel windowButton;
    private double buttonWidth;
    private double listHeight;
    public double ScreenWidth = SystemParameters.PrimaryScreenWidth;
    public double ScreenHeight = SystemParameters.PrimaryScreenHeight;
    private String cloudId;
    private ObservableCollection<NotificationItem> dbentries = new ObservableCollection<NotificationItem>(); //Cloud Id history storage.
    private int selectedIndex;
    private RelayCommand _clearHistory;
    private RelayCommand _ok;
    private RelayCommand _cancel;
    #endregion

    /// <summary>
    /// Constructor that also sets the title of the main menu while the dialog is open.
    /// </summary>
    /// <param name="lmodel"></param>
    /// <param name="winButton"></param>
    public CloudImportViewModel2(RootModel lmodel, MainMenuViewModel winButton)
    {
        // When a menu view model is given, its current title is kept so CloseAndNotify and
        // CancelClicked can put it back.
        if (winButton != null)
        {
            titleMessage = winButton.TitleText;
            windowButton = winButton;
            winButton.TitleText = UIText.__GetString("AdvancedSettings_SureLockImport");
        }
        rootModel = lmodel;
        InitializeDialog();
    }

    /// <summary>
    /// To configure the settings during launch of the view
    /// </summary>
    /// <param name="lmodel"></param>
    public CloudImportViewModel2(RootModel lmodel)
    {
        rootModel = lmodel;
        InitializeDialog();
    }

    /// <summary>
    /// Registers a handler that is invoked when the dialog closes
    /// </summary>
    /// <param name="handler"></param>
    public void AddCompleted(EventHandler<EventArgs> handler)
    {
        // This uses the same compare-and-swap loop as the import dialog, retrying until the
        // combined delegate is stored without losing a concurrent change.
        EventHandler<EventArgs> current = completed;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            EventHandler<EventArgs> combined = (EventHandler<EventArgs>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref completed, combined, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Unregisters a handler that is invoked when the dialog closes
    /// </summary>
    /// <param name="handler"></param>
    public void RemoveCompleted(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> current = completed;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            // Removing the last handler leaves completed null, and closing then notifies nobody.
            EventHandler<EventArgs> remaining = (EventHandler<EventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref completed, remaining, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Initializes the saved cloud id when the dialog is loaded.
    /// </summary>
    private void InitializeDialog()
    {
        // The next line assigns unconditionally, so CloudId ends up as rootModel.AutoImportCloudId
        // even when that is null or empty.
        InitializeCloudId();
        CloudId = rootModel.AutoImportCloudId;
        // Sizes follow the primary screen. On a 1920x1080 screen the buttons are 921.6 wide and
        // the list is 540 high.
        ButtonWidth = ScreenWidth * 0.48;
        listViewHeight = ScreenHeight * 0.5;
        PopulateDBEntries();
    }
    
    /// <summary>
    /// Populates the db entries.
    /// </summary>
    private void PopulateDBEntries()
    {
        NotificationItem db = new NotificationItem();
        DBEntries = db.ReadItemsFromDatabase();
    }

    /// <summary>
    /// Initializes the cloud id from the model.
    /// </summary>
    private void InitializeCloudId()
    {
        if (!string.IsNullOrEmpty(rootModel.AutoImportCloudId))
            CloudId = rootModel.AutoImportCloudId;
    }

    #region binding properties

    /// <summary>
    /// the width of the buttons
    /// </summary>
    public double ButtonWidth
    {
        get { return buttonWidth; }
        set
        {
            buttonWidth = value;
            OnPropertyChanged("ButtonWidth");
        }
    }

    /// <summary>
    /// Height of the listView
    /// </summary>
    public double listViewHeight
    {
        get { return listHeight; }
        set
        {
            listHeight = value;
            OnPropertyChanged("listViewHeight");
        }
    }

    /// <summary>
    /// The database entries for the Cloud ID history
    /// </summary>
    public ObservableCollection<NotificationItem> DBEntries
    {
        get { return dbentries; }
        set
        {
            dbentries = value;
            OnPropertyChanged("DBEntries");
        }
    }

    /// <summary>
    /// The Cloud ID model attach to this view
    /// </summary>
    public String CloudId
    {
        get { return cloudId; }
        set
        {
            cloudId = value;
            OnPropertyChanged("CloudId");
        }
    }

    #endregion

    #region events and commands

    /// <summary>
    /// Command of the Cloud ID history button
    /// </summary>
    public ICommand ClearHistory
    {
        get
        {
            if (_clearHistory == null)
                _clearHistory = new RelayCommand((param) => this.ClearHistoryDB());

            return _clearHistory;
        }
    }

    /// <summary>
    /// Reloads the database entries for the Cloud ID history
    /// </summary>
    private void ClearHistoryDB()
    {
        NotificationItem db = new NotificationItem();
        // This replaces the whole collection with what LoadItems returns. Assigning the property
        // raises the DBEntries change that the list binds to.
        DBEntries = db.LoadItems();
    }

    /// <summary>
    /// OK button command
    /// </summary>
    public ICommand OK
    {
        get
        {
            if (_ok == null)
                _ok = new RelayCommand((param) => this.OkClicked());

            return _ok;
        }
    }

    /// <summary>
    /// OK button event
    /// </summary>
    public void OkClicked()
    {
        try
        {
            // Trim makes a whitespace-only id count as empty. A null CloudId throws here and
            // reaches the catch, which shows the same message as an empty id.
            if (!(string.IsNullOrEmpty(CloudId.Trim())))
            {
                // The id is stored as typed, without trimming.
                rootModel.AutoImportCloudId = CloudId;
                CloseAndNotify();
            }
            else

            {
               MessageBox.Show(UIText.__GetString("AdvancedSettings_EnterCloudID"), UIText.__GetString("AdvancedSettings_SureLockImport"), MessageBoxButton.OK, MessageBoxImage.Error);
               CloudId = String.Empty;
            }
        }
        catch (Exception ex)
        {
            // Any failure, including a null CloudId or an exception while saving in
            // CloseAndNotify, is logged and reported as a missing cloud id.
            Logger.LogException(ex);
            MessageBox.Show(UIText.__GetString("AdvancedSettings_EnterCloudID"), UIText.__GetString("AdvancedSettings_SureLockImport"), MessageBoxButton.OK, MessageBoxImage.Error);
            CloudId = String.Empty;
        }
    }
    
    /// <summary>
    /// Current selected index of the history combobox
    /// </summary>
    public int SelectedIndex
    {
        get { return selectedIndex; }
        set
        {
            // The field is set before OnSelectionChanged, so CloudId is already updated when the
            // SelectedIndex change is raised.
            selectedIndex = value;
            OnSelectionChanged(value);
            OnPropertyChanged("SelectedIndex");
        }
    }

    /// <summary>
    /// Updates the textbox on selection changed.
    /// </summary>
    /// <param name="idx"></param>
    public void OnSelectionChanged(int idx)
    {
        // -1 means nothing is selected. Any other index must lie within DBEntries, or the indexer
        // throws.
        if (idx != -1)
            CloudId = DBEntries[idx].CloudIDProp;
    }

    /// <summary>
    /// Cancel button command
    /// </summary>
    public ICommand Cancel
    {
        get
        {
            if (_cancel == null)
                _cancel = new RelayCommand((param) => this.CancelClicked());

            return _cancel;
        }
    }

    /// <summary>
    /// Saves the settings, restores the title and publishes the completed event
    /// </summary>
    public void CloseAndNotify()
    {
        // The model is saved before the title is restored and handlers run, so listeners see the
        // persisted id.
        AppHelpers.SaveModelToFile(this.rootModel, string.Empty, false);

        if (windowButton != null)
            windowButton.TitleText = titleMessage;

        // OK raises with EventArgs.Empty while Cancel raises with null, so handlers must accept a
        // null argument.
        if (completed != null)
            completed(this, EventArgs.Empty);
        WindowManager.HideTouchKeyboard();
    }

    /// <summary>
    /// Cancel dialog
    /// </summary>
    void CancelClicked()
    {
        // Cancel saves the model too, but only the OK path writes CloudId into it first.
        AppHelpers.SaveModelToFile(this.rootModel, string.Empty, false);
        if (windowButton != null)
            windowButton.TitleText = titleMessage;
        if (completed != null)
            completed(this, null);
        WindowManager.HideTouchKeyboard();
    }

    #endregion

}

#endregion
