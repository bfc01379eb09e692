/*
 * Backs a dialog where the user picks the browser agent string stored in
 * rootModel.browserSettings.BrowserAgent. On construction the saved string is compared with eight
 * string table entries to set the matching option flag, and any other non-blank value marks
 * Others. Each fixed option's command sets its flag, writes its entry back to the settings, and
 * then closes the view by raising the closed event and hiding the touch keyboard. The Others
 * command instead disables the options and opens a SettingsDialogViewModel for free input. When
 * that dialog closes, its Close flag decides whether this view closes too or returns to the
 * options.
 */
using System;
using System.Windows.Input;
using Utility.Common;

/// <summary>
/// Lets the user choose the browser agent reported by the browser
/// </summary>
public sealed class BrowserAgentViewModel : ViewModelBase, IViewModel
{
    #region Fields

    /// <summary>
    /// Holds the handlers added through AddClosed; CloseView raises it with null EventArgs, so
    /// handlers must not read the argument.
    /// </summary>
    private EventHandler<EventArgs> closed;
    /// <summary>
    /// Backing field for customInputViewModel; it stays null until the Others command first runs.
    /// </summary>
    private SettingsDialogViewModel customInputViewModelValue;
    /// <summary>
    /// Exposed only through BrowserAgent; the selection logic reads and writes
    /// rootModel.browserSettings.BrowserAgent instead.
    /// </summary>
    private string browserAgent;
    private bool isDesktop;
    private bool isIPhone;
    private bool isFirefox;
    private bool isSafari;
    private bool isIPad;
    private bool isOpera;
    private bool isOperaMini;
    private bool isOthers;
    private RelayCommand othersCommand;
    private RelayCommand cancelCommand;
    private bool customInputVisible;
    private RelayCommand operaMiniCommand;
    private RelayCommand operaCommand;
    private RelayCommand iPadCommand;
    private RelayCommand safariCommand;
    private RelayCommand firefoxCommand;
    private RelayCommand ieCommand;
    private RelayCommand iPhoneCommand;
    private RelayCommand desktopCommand;
    /// <summary>
    /// IE starts selected, so when the saved agent is null, empty or whitespace, LoadBrowserAgent
    /// leaves IE as the shown choice.
    /// </summary>
    private bool isIE = true;
    /// <summary>
    /// Starts true; ShowCustomInput clears it while the custom input is open and
    /// OnCustomInputClosed sets it again.
    /// </summary>
    private bool enable = true;

    #endregion

    #region Constructor

    public BrowserAgentViewModel(SureLockWin8.Model.RootModel rootModel)
    {
        // rootModel must be non-null, because Initialize reads its browserSettings immediately and
        // every selection writes back to it.
        this.rootModel = rootModel;
        Initialize();
    }

    #endregion

    #region Events

    /// <summary>
    /// Hosts such as CustomInputHost call AddClosed to hide themselves when CloseView runs.
    /// </summary>
    public void AddClosed(EventHandler<EventArgs> handler)
    {
        closed += handler;
    }

    public void RemoveClosed(EventHandler<EventArgs> handler)
    {
        closed -= handler;
    }

    #endregion

    #region Properties

    public SettingsDialogViewModel customInputViewModel
    {
        get { return customInputViewModelValue; }
        // Each assignment subscribes OnCustomInputClosed to the new dialog's Closed event before
        // notifying the view; assigning null throws, because the subscription dereferences the
        // value.
        set
        {
            customInputViewModelValue = value;
            customInputViewModelValue.Closed += OnCustomInputClosed;
            OnPropertyChanged(StringTable.rq(-586896571));
        }
    }

    /// <summary>
    /// A plain property with no change notification, unlike the option flags below.
    /// </summary>
    public string BrowserAgent
    {
        get { return browserAgent; }
        set { browserAgent = value; }
    }

    /// <summary>
    /// Each option flag raises PropertyChanged under its own string table name; setting one flag
    /// does not change the others.
    /// </summary>
    public bool Desktop
    {
        get { return isDesktop; }
        set
        {
            isDesktop = value;
            OnPropertyChanged(StringTable.rq(-586876526));
        }
    }

    public bool iPhone
    {
        get { return isIPhone; }
        set
        {
            isIPhone = value;
            OnPropertyChanged(StringTable.rq(-586896536));
        }
    }

    public bool IE
    {
        get { return isIE; }
        set
        {
            isIE = value;
            OnPropertyChanged(StringTable.rq(-586896515));
        }
    }

    public bool Firefox
    {
        get { return isFirefox; }
        set
        {
            isFirefox = value;
            OnPropertyChanged(StringTable.rq(-586896526));
        }
    }

    public bool Safari
    {
        get { return isSafari; }
        set
        {
            isSafari = value;
            OnPropertyChanged(StringTable.rq(-586896508));
        }
    }

    public bool iPad
    {
        get { return isIPad; }
        set
        {
            isIPad = value;
            OnPropertyChanged(StringTable.rq(-586896487));
        }
    }

    public bool Opera
    {
        get { return isOpera; }
        set
        {
            isOpera = value;
            OnPropertyChanged(StringTable.rq(-586896468));
        }
    }

    public bool Opera_Mini
    {
        get { return isOperaMini; }
        set
        {
            isOperaMini = value;
            OnPropertyChanged(StringTable.rq(-586896480));
        }
    }

    public bool Others
    {
        get { return isOthers; }
        set
        {
            isOthers = value;
            OnPropertyChanged(StringTable.rq(-586896463));
        }
    }

    /// <summary>
    /// ShowCustomInput passes the same string table entry as the title of the custom input dialog.
    /// </summary>
    public string ViewTitle
    {
        get { return StringTable.rq(-586896446); }
    }

    public bool Enable
    {
        get { return enable; }
        set
        {
            enable = value;
            OnPropertyChanged(StringTable.rq(-586883251));
        }
    }

    /// <summary>
    /// Set true by ShowCustomInput and back to false by OnCustomInputClosed when the dialog does
    /// not ask to close the whole view.
    /// </summary>
    public bool CustomInputVisible
    {
        get { return customInputVisible; }
        set
        {
            customInputVisible = value;
            OnPropertyChanged(StringTable.rq(-586896402));
        }
    }

    #endregion

    #region Commands

    /// <summary>
    /// Each command is created on first read and cached, so bindings get the same instance every
    /// time; the command parameter is ignored.
    /// </summary>
    public ICommand RadioButton_Others
    {
        get
        {
            if (othersCommand == null)
            {
                othersCommand = new RelayCommand(param => ShowCustomInput());
            }
            return othersCommand;
        }
    }

    /// <summary>
    /// Cancel closes the view without writing anything to the settings.
    /// </summary>
    public ICommand Cancel
    {
        get
        {
            if (cancelCommand == null)
            {
                cancelCommand = new RelayCommand(param => OnCancel());
            }
            return cancelCommand;
        }
    }

    public ICommand RadioButton_Opera_Mini
    {
        get
        {
            if (operaMiniCommand == null)
            {
                operaMiniCommand = new RelayCommand(param => SelectOperaMini());
            }
            return operaMiniCommand;
        }
    }

    public ICommand RadioButton_Opera
    {
        get
        {
            if (operaCommand == null)
            {
                operaCommand = new RelayCommand(param => SelectOpera());
            }
            return operaCommand;
        }
    }

    public ICommand RadioButton_iPad
    {
        get
        {
            if (iPadCommand == null)
            {
                iPadCommand = new RelayCommand(param => SelectIPad());
            }
            return iPadCommand;
        }
    }

    public ICommand RadioButton_Safari
    {
        get
        {
            if (safariCommand == null)
            {
                safariCommand = new RelayCommand(param => SelectSafari());
            }
            return safariCommand;
        }
    }

    public ICommand RadioButton_Firefox
    {
        get
        {
            if (firefoxCommand == null)
            {
                firefoxCommand = new RelayCommand(param => SelectFirefox());
            }
            return firefoxCommand;
        }
    }

    public ICommand RadioButton_IE
    {
        get
        {
            if (ieCommand == null)
            {
                ieCommand = new RelayCommand(param => SelectIE());
            }
            return ieCommand;
        }
    }

    public ICommand RadioButton_iPhone
    {
        get
        {
            if (iPhoneCommand == null)
            {
                iPhoneCommand = new RelayCommand(param => SelectIPhone());
            }
            return iPhoneCommand;
        }
    }

    public ICommand RadioButton_Desktop
    {
        get
        {
            if (desktopCommand == null)
            {
                desktopCommand = new RelayCommand(param => SelectDesktop());
            }
            return desktopCommand;
        }
    }

    #endregion

    #region Methods

    private void Initialize()
    {
        LoadBrowserAgent();
    }

    //Selects the option matching the saved browser agent
    private void LoadBrowserAgent()
    {
        // string.Equals is ordinal and case-sensitive, and the first match returns. For example, a
        // saved value equal to the Firefox entry sets Firefox and stops there, a value matching
        // none of the eight sets Others, and a blank value sets nothing.
        string agent = rootModel.browserSettings.BrowserAgent;
        if (!string.IsNullOrWhiteSpace(agent))
        {
            if (agent.Equals(StringTable.rq(-586897483)))
            {
                IE = true;
                return;
            }
            if (agent.Equals(StringTable.rq(-586897831)))
            {
                Desktop = true;
                return;
            }
            if (agent.Equals(StringTable.rq(-586897717)))
            {
                iPhone = true;
                return;
            }
            if (agent.Equals(StringTable.rq(-586898104)))
            {
                Firefox = true;
                return;
            }
            if (agent.Equals(StringTable.rq(-586898021)))
            {
                Safari = true;
                return;
            }
            if (agent.Equals(StringTable.rq(-586898404)))
            {
                iPad = true;
                return;
            }
            if (agent.Equals(StringTable.rq(-586898261)))
            {
                Opera = true;
                return;
            }
            if (agent.Equals(StringTable.rq(-586898205)))
            {
                Opera_Mini = true;
                return;
            }
            // Any non-blank value that matched no fixed entry is shown as Others.
            Others = true;
        }
    }

    //Raises the closed event and hides the touch keyboard
    private void CloseView()
    {
        // The null check skips raising the event when no handler has been added; the touch
        // keyboard is hidden in either case.
        if (closed != null)
        {
            closed(this, null);
        }
        WindowManager.HideTouchKeyboard();
    }

    private void OnCancel()
    {
        CloseView();
    }

    private void OnCustomInputClosed(object sender, EventArgs e)
    {
        // A sender that is not a SettingsDialogViewModel is ignored. Close true closes this whole
        // view; otherwise the options are re-enabled and the custom input is hidden.
        var dialog = sender as SettingsDialogViewModel;
        if (dialog == null)
        {
            return;
        }
        if (dialog.Close)
        {
            CloseView();
            return;
        }
        Enable = true;
        CustomInputVisible = false;
    }

    private void ShowCustomInput()
    {
        // The options are disabled first. A new dialog is then assigned, which subscribes
        // OnCustomInputClosed, and it is shown with Others marked. The touch keyboard launches
        // last, and CloseView hides it again. The saved agent is not written here.
        Enable = false;
        customInputViewModel = new SettingsDialogViewModel(rootModel, StringTable.rq(-586896446), Utility.Enum.ViewType.UserAgent);
        CustomInputVisible = true;
        Others = true;
        WindowManager.LaunchTouchKeyboard(rootModel);
    }

    private void SelectOperaMini()
    {
        // Each Select method sets its flag, stores the same string table entry that
        // LoadBrowserAgent compares against so the choice is restored next time, and then closes
        // the view.
        Opera_Mini = true;
        rootModel.browserSettings.BrowserAgent = StringTable.rq(-586898205);
        CloseView();
    }

    private void SelectOpera()
    {
        Opera = true;
        rootModel.browserSettings.BrowserAgent = StringTable.rq(-586898261);
        CloseView();
    }

    private void SelectIPad()
    {
        iPad = true;
        rootModel.browserSettings.BrowserAgent = StringTable.rq(-586898404);
        CloseView();
    }

    private void SelectSafari()
    {
        Safari = true;
        rootModel.browserSettings.BrowserAgent = StringTable.rq(-586898021);
        CloseView();
    }

    private void SelectFirefox()
    {
        Firefox = true;
        rootModel.browserSettings.BrowserAgent = StringTable.rq(-586898104);
        CloseView();
    }

    private void SelectIE()
    {
        IE = true;
        rootModel.browserSettings.BrowserAgent = StringTable.rq(-586897483);
        CloseView();
    }

    private void SelectIPhone()
    {
        iPhone = true;
        rootModel.browserSettings.BrowserAgent = StringTable.rq(-586897717);
        CloseView();
    }

    private void SelectDesktop()
    {
        Desktop = true;
        rootModel.browserSettings.BrowserAgent = StringTable.rq(-586897831);
        CloseView();
    }

    #endregion
}
