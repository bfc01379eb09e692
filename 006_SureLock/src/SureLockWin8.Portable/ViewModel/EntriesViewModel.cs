/*
 * Backs a window that lists stored history entries and exports settings to a cloud endpoint under
 * a typed ID. The constructor sizes the layout from the primary screen and subscribes to
 * display-change events, and each layout pass also reloads the entries from the database. Export
 * builds settings XML from the root model, posts it asynchronously and then opens a modal wait
 * dialog. The response callback closes that dialog, reads the ErrorResult elements, and on success
 * saves the ID and reloads the list. Picking a list index copies that entry's ID into the input
 * box, and Cancel raises CloseRequested and drops the display-event handler.
 */
using SureLockWin8.Model;
using Utility.Common;
using Utility.Logger;
using System;
using System.Windows.Input;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Interop;
using System.Xml.Linq;

public sealed class EntriesViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// Backing delegate for CloseRequested; it stays null until a listener subscribes, which is why
    /// CancelBtnClick checks it before raising.
    /// </summary>
    private event EventHandler<EventArgs> closeMyWindow;
    private double m_listViewHeight;
    private double m_ButtonWidth;
    private string m_CloudId;
    private int m_selectedIndex;
    private ObservableCollection<NotificationItem> m_DBEntries = new ObservableCollection<NotificationItem>();
    /// <summary>
    /// Public field behind LoadingScreenVisible; assigning it directly raises no change
    /// notification, only the property setter does.
    /// </summary>
    public Visibility LoadingVisibility = Visibility.Collapsed;

    /// <summary>
    /// Initializes a new instance of the <see cref="EntriesViewModel"/> class
    /// </summary>
    public EntriesViewModel(RootModel model)
    {
        // Stored before SetLayout runs; GetSettings later reads it to build the exported settings
        // XML.
        rootModel = model;
        SetLayout();
        // The static SystemEvents event keeps this instance reachable until CancelBtnClick removes
        // the handler.
        Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
    }

    #region Required events for DialogWindowBehavior

    public event EventHandler<EventArgs> CloseRequested
    {
        add
        {
            closeMyWindow += value;
        }
        remove
        {
            closeMyWindow -= value;
        }
    }

    private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
    {
        SetLayout();
    }

    private void SetLayout()
    {
        // Every layout pass reloads the entries, so a display change also refreshes the list.
        ResetEntries();
        double width = SystemParameters.PrimaryScreenWidth;
        double height = SystemParameters.PrimaryScreenHeight;

        // On a 1920 by 1080 screen this gives ButtonWidth 921.6 and listViewHeight 540.
        ButtonWidth = width * 0.48;
        listViewHeight = height * 0.5;
    }

    #endregion

    #region Properties start

    /// <summary>
    /// Gets Messages that has to be shown onscreen.
    /// </summary>
    public ObservableCollection<NotificationItem> DBEntries
    {
        get { return m_DBEntries; }
        // Replacing the whole collection and raising the notification lets bindings switch to the
        // new instance; SelectEntry indexes into whichever collection is current.
        set
        {
            this.m_DBEntries = value;
            this.OnPropertyChanged("DBEntries");
        }
    }

    #region LoadingScreenVisibility

    public double listViewHeight
    {
        get { return m_listViewHeight; }
        set
        {
            this.m_listViewHeight = value;
            this.OnPropertyChanged("listViewHeight");
        }
    }

    public Visibility LoadingScreenVisible
    {
        get { return LoadingVisibility; }
        set
        {
            this.LoadingVisibility = value;
            this.OnPropertyChanged("LoadingScreenVisible");
        }
    }

    public double ButtonWidth
    {
        get { return m_ButtonWidth; }
        set
        {
            this.m_ButtonWidth = value;
            this.OnPropertyChanged("ButtonWidth");
        }
    }

    #endregion LoadingScreenVisibility

    #region CloudID

    /// <summary>
    /// Value fot the CloudId input box
    /// </summary>
    public string CloudId
    {
        get { return m_CloudId; }
        set
        {
            this.m_CloudId = value;
            this.OnPropertyChanged("CloudId");
        }
    }

    private RelayCommand m_ClearHistory;
    private RelayCommand m_Export;
    private RelayCommand m_Cancel;
    public ICommand ClearHistory
    {
        get
        {
            // The command is created on first access and the same instance is returned afterwards.
            if (m_ClearHistory == null)
            {
                m_ClearHistory = new RelayCommand(ClearHistoryClick);
            }
            return m_ClearHistory;
        }
    }

    public ICommand Export
    {
        get
        {
            if (m_Export == null)
            {
                m_Export = new RelayCommand(GetSettings);
            }
            return m_Export;
        }
    }

    #endregion CloudID

    #endregion Properties end


    #region Functions start

    public void ShowWaitDialog()
    {
        MessageViewModel waitmodel = new MessageViewModel()
        {
            Title = LanguageResources.LanguageResources.WaitingTitle,
            waitMessage = LanguageResources.LanguageResources.PleaseWaitMsg,
            Text = LanguageResources.LanguageResources.WaitingMessage
        };
        var waitLoad = new Views.DialogWindow() { DataContext = waitmodel };
        // ShowDialog blocks until the dialog closes; GetSettings opens it after starting the POST,
        // and the response callback closes it through FocusExternalWindow.
        waitLoad.ShowDialog();
    }

    /// <summary>
    /// Asks the loading window, if it is open, to close
    /// </summary>
    public static void FocusExternalWindow()
    {
        Logger.LogMessage("Focus window so that any activity does not interrupt user's flow");

        // Looks the loading window up by title; if none is found the handle is IntPtr.Zero and
        // nothing is closed.
        IntPtr foregroundWindow = Win32.FindWindow(null, "SureLockWin8 Loading");

        // HwndSource and the window's visual tree must be touched on the dispatcher thread, so the
        // lookup result is handled there.
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            if (foregroundWindow != IntPtr.Zero)
            {
                HwndSource hwndSource = HwndSource.FromHwnd(foregroundWindow);
                // The cast requires the found window's root visual to be a DialogWindow whose
                // DataContext is a MessageViewModel; anything else throws.
                MessageViewModel mm = (MessageViewModel)((Views.DialogWindow)hwndSource.RootVisual).DataContext;
                mm.RaiseCloseAsync();
            }
        }), new object[0]);
        Logger.LogMessage("Focus window so that any activity does not interrupt user's flow completed");
    }

    private void getHistoryEntries()
    {
        NotificationItem dbCaller = new NotificationItem();
        // Replaces the list with the result of LoadItems; this is the only work the ClearHistory
        // command does.
        DBEntries = dbCaller.LoadItems();
    }

    void GetSettings(object obj)
    {

        // A null ID and an ID that is empty or only whitespace both end in the IDEmptyError
        // message, with nothing sent.
        if (CloudId != null)
        {
            if (string.IsNullOrEmpty(CloudId.Trim()) == false)
            {
                string Url = ApplicationConstants.CloudPutSettingsUrl;
                WebRequestClient obj1 = new WebRequestClient();
                string responseStr = null;
                // The trimmed ID goes into the XML, while the record saved on success uses CloudId
                // as it stands, untrimmed.
                responseStr = AppHelpers.BuildSettingsXml(rootModel, CloudId.Trim(), HasActivationCode());
                obj1.SendPostAsync(Url, responseStr, e =>
                {
                    SureLockWin8.Model.RootModel model = new SureLockWin8.Model.RootModel();
                    try
                    {

                        // Closes the wait dialog before any message box appears; the finally block
                        // repeats the attempt on every path.
                        FocusExternalWindow();
                        // Each ErrorResult element is handled on its own: exact text "Invalid ID"
                        // shows the error, and any other text counts as success, saving the ID at
                        // index 0 and reloading the list. With no ErrorResult element no message
                        // appears; unparsable XML drops into the catch.
                        foreach (var xmlstring in XDocument.Parse(e).Descendants("ErrorResult"))
                        {
                            if (xmlstring.Value.ToString().Equals("Invalid ID"))
                            {
                                MessageBox.Show(LanguageResources.LanguageResources.InvalidId, LanguageResources.LanguageResources.ErrorMsgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            else
                            {
                                int index = 0;
                                string id = CloudId;
                                SqliteEventLog.SaveRecord(index, id);
                                ResetEntries();
                                MessageBox.Show(LanguageResources.LanguageResources.ExportSuccess, LanguageResources.LanguageResources.SaveMsgTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        }
                        // Returning from inside try still runs the finally block.
                        return;
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(LanguageResources.LanguageResources.InvalidId, LanguageResources.LanguageResources.ErrorMsgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                        Logger.LogException(ex);
                    }
                    finally
                    {
                        FocusExternalWindow();
                        WindowManager.HideTouchKeyboard();
                    }
                });
                // The request is already in flight here; this call blocks until the callback
                // closes the dialog.
                ShowWaitDialog();
                return;
            }
            else
            {
                MessageBox.Show(LanguageResources.LanguageResources.IDEmptyError, LanguageResources.LanguageResources.ErrorMsgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        else
        {
            MessageBox.Show(LanguageResources.LanguageResources.IDEmptyError, LanguageResources.LanguageResources.ErrorMsgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }

    }

    public void ResetEntries()
    {
        //To eliminate duplication of data on screen
        NotificationItem dbCaller = new NotificationItem();
        // Called from SetLayout and after a successful export.
        DBEntries = dbCaller.ReadItemsFromDatabase();
    }

    public ICommand Cancel
    {
        get
        {
            if (m_Cancel == null)
            {
                m_Cancel = new RelayCommand(CancelBtnClick);
            }
            return m_Cancel;
        }
    }

    /// <summary>
    /// The handler is removed even when no listener exists, but the keyboard is hidden only when
    /// one does.
    /// </summary>
    void CancelBtnClick(object parameter)
    {
        //Close window 
        if (closeMyWindow != null)
        {
            this.closeMyWindow(this, null);

            WindowManager.HideTouchKeyboard();
        }

        //To Remove event handlers
        Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
    }


    /// <summary>
    /// Stiore currently selected index
    /// </summary>
    public int SelectedIndex
    {
        get { return m_selectedIndex; }
        set
        {
            this.m_selectedIndex = value;
            // SelectEntry runs before the notification, so CloudId is already updated when
            // SelectedIndex listeners react. An index of -1 leaves CloudId unchanged; any other
            // index reads DBEntries[value].CloudIDProp and throws if out of range.
            SelectEntry(value);
            this.OnPropertyChanged("SelectedIndex");
        }
    }


    /// <summary>
    /// Function tahat sets the Text bbox values based last settings applied via the cloud id
    /// </summary>
    /// <param name="value">tha index of the hsitory entries</param>
    public void SelectEntry(int value)
    {
        //Incase any ListViewItem is deleted from the history entry list, ignore this code
        if (value != -1)
        {
            //Get cloud id imported last at the value(int) index
            CloudId = DBEntries[value].CloudIDProp;
        }
    }

    /// <summary>
    /// Only reloads entries through getHistoryEntries; nothing here deletes records.
    /// </summary>
    private void ClearHistoryClick(object parameter)
    {
        getHistoryEntries();
    }

    #endregion Functions end
}
