/*
 * Backs a settings screen that lists the allowed websites kept in the shared root model and lets
 * the user add, edit, check and remove them. The Add and Edit commands open an editor window. When
 * that window closes, its view model is read back and checked for a duplicate URL and type before
 * the result replaces an entry or joins the list. While the model is unlicensed, only the first
 * two websites stay in the list and the rest are parked in a side collection until Done puts them
 * back. Done saves the root model to file, restores the main menu title and raises Finished, then
 * detaches the display-settings handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Model;
using Views;

public sealed class WebsiteSettingsViewModel : ViewModelBase, IViewModel
{
    #region Instance Variables
    /// <summary>
    /// Lets the constructor swap in this screen's title and RaiseFinished put back previousTitle;
    /// both steps are skipped when no main menu was given.
    /// </summary>
    private MainMenuViewModel mainMenuViewModel;
    /// <summary>
    /// Set only while the single-app-mode warning is open. The warning's DataContext is this view
    /// model, so its Yes and DeclineCommand run OnYes and OnDecline here.
    /// </summary>
    private SingleAppModeWarningWindow singleAppModeWindow;
    private string previousTitle;
    /// <summary>
    /// True from EditSelected until the editor closes. It tells OpenEditor and OnEditWindowClosed
    /// whether to replace the checked website or add a new one.
    /// </summary>
    private bool isEditing;
    private RelayCommand yesCommand;
    private RelayCommand declineCommand;
    private WebsiteSettingsModel selectedWebsite;
    private double column1Width;
    private double column2Width;
    private double column3Width;
    private RelayCommand removeCommand;
    private bool selectAll;
    private RelayCommand selectAllCommand;
    private RelayCommand addCommand;
    private RelayCommand editCommand;
    private RelayCommand doneCommand;
    /// <summary>
    /// Websites past the second, taken out of AllowedWebsites while unlicensed. Because
    /// AllowedWebsites is the root model's own list, these must be put back before the model is
    /// saved.
    /// </summary>
    private ObservableCollection<WebsiteSettingsModel> hiddenWebsites = new ObservableCollection<WebsiteSettingsModel>();
    /// <summary>
    /// Public field behind Enable; writing it directly raises no change notification.
    /// </summary>
    public bool IsEnabled = true;
    private Visibility messageBoxVisible = Visibility.Collapsed;
    private Visibility singleAppModeWarningVisible = Visibility.Collapsed;
    #endregion

    #region Constructor
    public WebsiteSettingsViewModel(RootModel model, MainMenuViewModel mainMenu)
    {
        if (mainMenu != null)
        {
            previousTitle = mainMenu.TitleText;
        }
        mainMenuViewModel = mainMenu;
        if (mainMenuViewModel != null)
        {
            mainMenuViewModel.TitleText = StringTable.rq(-586883797);
        }
        rootModel = model;
        UpdateColumnWidths();
        InitializeWebsites();
        // The handler is attached to a static event and is removed only in Finish.
        SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
    }
    #endregion

    #region Events
    public event EventHandler<EventArgs> Finished;

    public void AddFinishedHandler(EventHandler<EventArgs> handler)
    {
        Finished += handler;
    }

    public void RemoveFinishedHandler(EventHandler<EventArgs> handler)
    {
        Finished -= handler;
    }
    #endregion

    #region Private methods
    private void InitializeWebsites()
    {
        // Example: unlicensed with four websites, the entries at index 2 and 3 are copied into
        // hiddenWebsites, then removing from the end leaves two.
        if (!rootModel.isLicensed && AllowedWebsites.Count > 2)
        {
            for (int index = 2; index < AllowedWebsites.Count; index++)
            {
                hiddenWebsites.Add(AllowedWebsites[index]);
            }
            int lastIndex = AllowedWebsites.Count - 1;
            // Removes from the end so that lower indexes stay valid; lastIndex always points at
            // the last element.
            while (AllowedWebsites.Count != 2)
            {
                AllowedWebsites.RemoveAt(lastIndex);
                lastIndex--;
            }
        }
        // Hooks each website still in the list, so that clicking one recomputes SelectAll.
        foreach (WebsiteSettingsModel website in AllowedWebsites)
        {
            website.Click += OnWebsiteClick;
        }
    }

    private void OnWebsiteClick(object sender, EventArgs e)
    {
        UpdateSelectAll();
    }

    /// <summary>
    /// Appends the parked websites after the visible ones in their stored order, then empties the
    /// side collection. It does nothing when licensed.
    /// </summary>
    public void RestoreHiddenWebsites()
    {
        if (!rootModel.isLicensed && hiddenWebsites.Count != 0)
        {
            for (int index = 0; index < hiddenWebsites.Count; index++)
            {
                AllowedWebsites.Add(hiddenWebsites[index]);
            }
            hiddenWebsites.Clear();
        }
    }

    private void OnDisplaySettingsChanged(object sender, EventArgs e)
    {
        UpdateColumnWidths();
    }

    private void UpdateColumnWidths()
    {
        // Example: a 1920-pixel primary screen gives widths of 192, 861 and 860.5.
        double screenWidth = SystemParameters.PrimaryScreenWidth;
        Column1Width = screenWidth * 0.1;
        Column2Width = screenWidth * 0.45 - 3d;
        Column3Width = screenWidth * 0.45 - 3.5;
    }

    /// <summary>
    /// The editor receives the website only when isEditing is set, and null for a new entry. The
    /// window is shown without blocking, so Enable is turned off until OnEditWindowClosed turns it
    /// back on.
    /// </summary>
    private void OpenEditor(WebsiteSettingsModel website)
    {
        WebsiteEditorViewModel editorViewModel;
        EditWebsiteWindow editWindow = new EditWebsiteWindow();
        if (isEditing)
        {
            editorViewModel = new WebsiteEditorViewModel(rootModel, website);
        }
        else
        {
            editorViewModel = new WebsiteEditorViewModel(rootModel, null);
        }
        editWindow.DataContext = editorViewModel;
        editWindow.Closed += OnEditWindowClosed;
        Enable = false;
        editWindow.Show();
        WindowManager.LaunchTouchKeyboard(rootModel);
    }

    private void OnEditWindowClosed(object sender, EventArgs e)
    {
        EditWebsiteWindow editWindow = sender as EditWebsiteWindow;
        if (editWindow != null)
        {
            WebsiteEditorViewModel editorViewModel = editWindow.DataContext as WebsiteEditorViewModel;
            WebsiteSettingsModel candidate = editorViewModel.GetSettingsModel();
            // A result is used only if the editor reports it valid and both URL and Name contain
            // non-whitespace text; otherwise it is dropped and only the reset at the end runs.
            if (candidate != null && editorViewModel.IsValid && !string.IsNullOrWhiteSpace(candidate.URL) && !string.IsNullOrWhiteSpace(candidate.Name))
            {
                if (isEditing)
                {
                    // The entry to replace is found again as the first checked website, not from
                    // the website passed to OpenEditor.
                    SelectedWebsite = AllowedWebsites.Where(x => x.SelectedWebsiteProp).FirstOrDefault();
                    if (SelectedWebsite != null)
                    {
                        // A duplicate means the same URL ignoring case plus an equal Type. The
                        // entry being replaced is excluded, so saving an edit with its URL
                        // unchanged is accepted.
                        if (AllowedWebsites.Any(x => x.URL.Equals(candidate.URL, StringComparison.InvariantCultureIgnoreCase) && x.Type.Equals(candidate.Type) && x != SelectedWebsite))
                        {
                            MessageBox.Show(StringTable.rq(-586883790), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
                            candidate.SelectedWebsiteProp = false;
                        }
                        else
                        {
                            // Replacing at the same index keeps the website's position, and the
                            // new object is hooked for clicks like the others.
                            int index = AllowedWebsites.IndexOf(SelectedWebsite);
                            AllowedWebsites.RemoveAt(index);
                            AllowedWebsites.Insert(index, candidate);
                            candidate.Click += OnWebsiteClick;
                        }
                    }
                }
                else if (AllowedWebsites.Any(x => x.URL.Equals(candidate.URL, StringComparison.InvariantCultureIgnoreCase) && x.Type.Equals(candidate.Type)))
                {
                    MessageBox.Show(StringTable.rq(-586883790), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else
                {
                    AllowedWebsites.Add(candidate);
                    candidate.Click += OnWebsiteClick;
                }
                // If the candidate has the starting-URL or error-redirection flag, every other
                // entry loses that flag. Each flag is then held by at most one website.
                ClearOtherStartingUrls(candidate);
                ClearOtherErrorRedirections(candidate);
                ResetSelection();
            }
        }
        // Going through the setter with null skips the toggle; Enable and isEditing are reset
        // whatever the outcome.
        SelectedWebsite = null;
        Enable = true;
        isEditing = false;
    }

    private void ClearOtherStartingUrls(WebsiteSettingsModel website)
    {
        if (website != null && website.StartingURL)
        {
            // ToList gives a List so that ForEach can be used; the flags are cleared on every
            // entry except the given one.
            AllowedWebsites.ToList().ForEach(x =>
            {
                if (x != website)
                {
                    x.StartingURL = false;
                }
            });
        }
    }

    private void ClearOtherErrorRedirections(WebsiteSettingsModel website)
    {
        if (website != null && website.ErrorRedirection)
        {
            AllowedWebsites.ToList().ForEach(x =>
            {
                if (x != website)
                {
                    x.ErrorRedirection = false;
                }
            });
        }
    }

    private void OnYes()
    {
        // Yes turns off single-app mode in the root model and closes the warning. For an add it
        // then opens the editor.
        rootModel.singleAppModel.SingleAppMode = false;
        CloseSingleAppModeWindow();
        if (!isEditing)
        {
            OpenEditor(null);
        }
    }

    private void OnDecline()
    {
        CloseSingleAppModeWindow();
    }

    private void OnSelectAll()
    {
        SetSelection(SelectAll);
    }

    private void RemoveSelected()
    {
        if (AllowedWebsites.Count == 0)
        {
            MessageBox.Show(StringTable.rq(-586883700), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }
        // Counts the checked websites so the message can tell none, one or many apart.
        int selectedCount = AllowedWebsites.Where(x => x.SelectedWebsiteProp).Count();
        if (selectedCount == 0)
        {
            MessageBox.Show(StringTable.rq(-586883692), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
        }
        else if (MessageBox.Show(selectedCount == 1 ? StringTable.rq(-586883509) : StringTable.rq(-586883557), StringTable.rq(-586883462), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
        {
            // With SelectAll set, every entry is checked, so clearing the list removes the same
            // items.
            if (SelectAll)
            {
                AllowedWebsites.Clear();
            }
            else
            {
                // The checked items are snapshotted with ToList so that removing them does not
                // change the sequence being enumerated.
                foreach (WebsiteSettingsModel website in AllowedWebsites.Where(x => x.SelectedWebsiteProp).ToList())
                {
                    int index = AllowedWebsites.IndexOf(website);
                    AllowedWebsites.RemoveAt(index);
                }
            }
        }
        // Runs even if removal was declined. While unlicensed, it refills the list up to two
        // entries from the front of hiddenWebsites. Example: one visible and three hidden gives
        // two visible and two hidden.
        if (!rootModel.isLicensed && AllowedWebsites.Count < 2 && hiddenWebsites.Count != 0)
        {
            while (hiddenWebsites.Count != 0 && AllowedWebsites.Count < 2)
            {
                AllowedWebsites.Add(hiddenWebsites[0]);
                hiddenWebsites.RemoveAt(0);
            }
        }
        // Afterwards every website and the select-all box are unchecked.
        ResetSelection();
    }

    private void CloseSingleAppModeWindow()
    {
        if (singleAppModeWindow != null)
        {
            singleAppModeWindow.Close();
            singleAppModeWindow = null;
        }
    }

    private void AddWebsite()
    {
        // When adding is not allowed, ShowActivationResult(true) runs instead of opening anything.
        if (CanAddWebsite)
        {
            if (SingleAppMode)
            {
                singleAppModeWindow = new SingleAppModeWarningWindow();
                singleAppModeWindow.DataContext = this;
                isEditing = false;
                // ShowDialog blocks until the warning closes. OnYes closes it before opening the
                // editor, and isEditing is already false so the editor starts empty.
                singleAppModeWindow.ShowDialog();
                return;
            }
            OpenEditor(null);
            return;
        }
        ShowActivationResult(true);
    }

    /// <summary>
    /// Exactly one checked website can be edited; no websites, none checked or more than one
    /// checked each show a message and stop.
    /// </summary>
    private void EditSelected()
    {
        if (AllowedWebsites.Count > 0)
        {
            var selectedWebsites = AllowedWebsites.Where(x => x.SelectedWebsiteProp).ToList();
            if (selectedWebsites.Count == 0)
            {
                MessageBox.Show(StringTable.rq(-586883692), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (selectedWebsites.Count == 1)
            {
                isEditing = true;
                OpenEditor(selectedWebsites[0]);
                return;
            }
            MessageBox.Show(StringTable.rq(-586883653), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }
        MessageBox.Show(StringTable.rq(-586883700), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
    }

    /// <summary>
    /// The order matters: hidden websites return and icon settings are propagated into the model
    /// before it is written, so the file holds the full list.
    /// </summary>
    private void Finish()
    {
        ClearSelection();
        RestoreHiddenWebsites();
        SettingsLoader.PropagateIconSettings(ref rootModel);
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        RaiseFinished();
        SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged;
    }

    public void RaiseFinished()
    {
        if (mainMenuViewModel != null)
        {
            mainMenuViewModel.TitleText = previousTitle;
        }
        if (Finished != null)
        {
            // Raised with null event arguments after the title has been restored.
            Finished(this, null);
        }
    }

    private void ClearSelection()
    {
        foreach (WebsiteSettingsModel website in AllowedWebsites)
        {
            website.SelectedWebsiteProp = false;
        }
    }

    private void SetSelection(bool selected)
    {
        foreach (WebsiteSettingsModel website in AllowedWebsites)
        {
            website.SelectedWebsiteProp = selected;
        }
    }

    private void ResetSelection()
    {
        // Raises a change notification, then unchecks the select-all box and every website.
        OnPropertyChanged(StringTable.rq(-586883813));
        SelectAll = false;
        SetSelection(SelectAll);
    }

    private void UpdateSelectAll()
    {
        // An empty list counts as all selected, since 0 equals 0.
        bool allSelected = AllowedWebsites.Where(x => x.SelectedWebsiteProp).Count() == AllowedWebsites.Count;
        SelectAll = allSelected;
    }
    #endregion

    #region Properties
    public ICommand Yes
    {
        get
        {
            if (yesCommand == null)
            {
                yesCommand = new RelayCommand(param => OnYes());
            }
            return yesCommand;
        }
    }

    public ICommand DeclineCommand
    {
        get
        {
            if (declineCommand == null)
            {
                declineCommand = new RelayCommand(param => OnDecline());
            }
            return declineCommand;
        }
    }

    public ObservableCollection<WebsiteSettingsModel> AllowedWebsites
    {
        get
        {
            // The root model's own collection is returned, so every add or remove here changes the
            // model that Finish saves.
            return rootModel.allowedWebsitesModel.allowedWebsites;
        }
        set
        {
            rootModel.allowedWebsitesModel.allowedWebsites = value;
            OnPropertyChanged(StringTable.rq(-586883752));
        }
    }

    public bool Enable
    {
        get
        {
            return IsEnabled;
        }
        set
        {
            IsEnabled = value;
            OnPropertyChanged(StringTable.rq(-586883251));
        }
    }

    public WebsiteSettingsModel SelectedWebsite
    {
        get
        {
            return selectedWebsite;
        }
        set
        {
            // Assigning a website flips its checked state rather than setting it, so assigning the
            // same one twice unchecks it; SelectAll is recomputed afterwards.
            if (value != null)
            {
                value.SelectedWebsiteProp = !value.SelectedWebsiteProp;
                UpdateSelectAll();
            }
            selectedWebsite = value;
            OnPropertyChanged(StringTable.rq(-586883742));
        }
    }

    public double Column1Width
    {
        get
        {
            return column1Width;
        }
        set
        {
            column1Width = value;
            OnPropertyChanged(StringTable.rq(-586884900));
        }
    }

    public double Column2Width
    {
        get
        {
            return column2Width;
        }
        set
        {
            column2Width = value;
            OnPropertyChanged(StringTable.rq(-586884885));
        }
    }

    public double Column3Width
    {
        get
        {
            return column3Width;
        }
        set
        {
            column3Width = value;
            OnPropertyChanged(StringTable.rq(-586884874));
        }
    }

    /// <summary>
    /// Computed on each read and raises no notification of its own.
    /// </summary>
    public bool CanSelect
    {
        get
        {
            if (AllowedWebsites == null)
            {
                return false;
            }
            return AllowedWebsites.Count > 0;
        }
    }

    public Visibility MessageBoxVisible
    {
        get
        {
            return messageBoxVisible;
        }
        set
        {
            messageBoxVisible = value;
            OnPropertyChanged(StringTable.rq(-586885008));
        }
    }

    public Visibility SingleAppModeWarningVisible
    {
        get
        {
            return singleAppModeWarningVisible;
        }
        set
        {
            singleAppModeWarningVisible = value;
            OnPropertyChanged(StringTable.rq(-586884968));
        }
    }

    public ICommand Remove
    {
        get
        {
            if (removeCommand == null)
            {
                removeCommand = new RelayCommand(param => RemoveSelected());
            }
            return removeCommand;
        }
    }

    /// <summary>
    /// Set from UpdateSelectAll and ResetSelection as well as by the select-all box. OnSelectAll
    /// copies its current value onto every website.
    /// </summary>
    public bool SelectAll
    {
        get
        {
            return selectAll;
        }
        set
        {
            selectAll = value;
            OnPropertyChanged(StringTable.rq(-586883176));
        }
    }

    public ICommand SelectAll_Click
    {
        get
        {
            if (selectAllCommand == null)
            {
                selectAllCommand = new RelayCommand(param => OnSelectAll());
            }
            return selectAllCommand;
        }
    }

    public ICommand Add
    {
        get
        {
            if (addCommand == null)
            {
                addCommand = new RelayCommand(param => AddWebsite());
            }
            return addCommand;
        }
    }

    public ICommand Edit
    {
        get
        {
            if (editCommand == null)
            {
                editCommand = new RelayCommand(param => EditSelected());
            }
            return editCommand;
        }
    }

    /// <summary>
    /// Finish saves the model and raises Finished.
    /// </summary>
    public ICommand Done
    {
        get
        {
            if (doneCommand == null)
            {
                doneCommand = new RelayCommand(param => Finish());
            }
            return doneCommand;
        }
    }
    #endregion
}
