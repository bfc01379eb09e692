/*
 * Backs the blocked-websites settings screen, reading and writing the list stored in
 * rootModel.blockedWebsitesModel. When the product is unlicensed, only the first two entries are
 * visible; the rest are parked in hiddenWebsites and restored before saving. Add and Edit open a
 * BlockedWebsiteWindow without blocking. The screen stays disabled through Enable until the window
 * closes, and the close handler then validates the result, rejects duplicates (same URL ignoring
 * case, and same Type) and stores it. Selection lives in each entry's SelectedWebsiteProp flag,
 * and SelectAll is recomputed from those flags. Done saves the model, restores the menu title,
 * raises Changed and unsubscribes from display events.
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

public sealed class BlockedWebsitesViewModel : ViewModelBase, IViewModel
{
    private MainMenuViewModel mainMenu;
    private SingleAppModeWarningWindow singleAppModeWarningWindow;
    private string previousTitle;
    /// <summary>
    /// True from EditSelectedWebsite until the edit window closes. It decides whether the close
    /// handler replaces an entry or appends a new one.
    /// </summary>
    private bool isEditing;
    private RelayCommand yesCommand;
    private RelayCommand noCommand;
    private BlockedUrlSettingsModel selectedWebsite;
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
    /// Entries beyond the first two, held back while the product is unlicensed.
    /// </summary>
    private ObservableCollection<BlockedUrlSettingsModel> hiddenWebsites = new ObservableCollection<BlockedUrlSettingsModel>();
    public bool enable = true;
    private Visibility messageBoxVisible = Visibility.Collapsed;
    private Visibility singleAppModeWarningVisible = Visibility.Collapsed;

    public event EventHandler<EventArgs> Changed;

    #region Constructors

    /// <summary>
    /// rootModel must be assigned before HideWebsitesOverLimit runs, because BlockedWebsites reads
    /// through it. The static DisplaySettingsChanged subscription is removed only in SaveAndClose.
    /// </summary>
    public BlockedWebsitesViewModel(RootModel model, MainMenuViewModel mainMenu)
    {
        if (mainMenu != null)
        {
            previousTitle = mainMenu.TitleText;
            mainMenu.TitleText = StringTable.rq(-586899261);
        }
        this.mainMenu = mainMenu;
        rootModel = model;
        UpdateColumnWidths();
        HideWebsitesOverLimit();
        SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
    }

    #endregion

    /// <summary>
    /// Example: when unlicensed with 5 entries, indexes 2 to 4 move to hiddenWebsites and the model
    /// keeps only the first two. Click handlers are attached only to the entries that stay visible.
    /// </summary>
    private void HideWebsitesOverLimit()
    {
        if (!rootModel.isLicensed && BlockedWebsites.Count > 2)
        {
            for (int i = 2; i < BlockedWebsites.Count; i++)
            {
                hiddenWebsites.Add(BlockedWebsites[i]);
            }
            // Assigning through the setter replaces the collection in the model itself, so the
            // model holds just two entries until RestoreHiddenWebsites runs.
            BlockedWebsites = new ObservableCollection<BlockedUrlSettingsModel>(BlockedWebsites.Take(2));
        }
        foreach (BlockedUrlSettingsModel website in BlockedWebsites)
        {
            website.Click += OnWebsiteClick;
        }
    }

    private void OnWebsiteClick(object sender, EventArgs e)
    {
        UpdateSelectAll();
    }

    /// <summary>
    /// Appends the hidden entries after the visible ones. This runs only while unlicensed.
    /// </summary>
    public void RestoreHiddenWebsites()
    {
        if (!rootModel.isLicensed && hiddenWebsites.Count != 0)
        {
            for (int i = 0; i < hiddenWebsites.Count; i++)
            {
                BlockedWebsites.Add(hiddenWebsites[i]);
            }
            hiddenWebsites.Clear();
        }
    }

    private void OnDisplaySettingsChanged(object sender, EventArgs e)
    {
        UpdateColumnWidths();
    }

    /// <summary>
    /// Splits the primary screen width 10/45/45, with small offsets. For example, a width of 1920
    /// gives 192, 861 and 860.5.
    /// </summary>
    private void UpdateColumnWidths()
    {
        double screenWidth = SystemParameters.PrimaryScreenWidth;
        Column1Width = screenWidth * 0.1;
        Column2Width = screenWidth * 0.45 - 3d;
        Column3Width = screenWidth * 0.45 - 3.5;
    }

    /// <summary>
    /// isEditing decides whether the dialog's view model starts from the given website or from
    /// nothing. The window is not modal, so Enable is cleared here and set back only in
    /// OnWebsiteWindowClosed.
    /// </summary>
    private void ShowWebsiteWindow(BlockedUrlSettingsModel website)
    {
        BlockedUrlViewModel viewModel;
        BlockedWebsiteWindow window = new BlockedWebsiteWindow();
        if (isEditing)
        {
            viewModel = new BlockedUrlViewModel(rootModel, website);
        }
        else
        {
            viewModel = new BlockedUrlViewModel(rootModel, null);
        }
        window.DataContext = viewModel;
        window.Closed += OnWebsiteWindowClosed;
        Enable = false;
        window.Show();
        WindowManager.LaunchTouchKeyboard(rootModel);
    }

    private void OnWebsiteWindowClosed(object sender, EventArgs e)
    {
        BlockedWebsiteWindow window = sender as BlockedWebsiteWindow;
        if (window != null)
        {
            BlockedUrlViewModel viewModel = window.DataContext as BlockedUrlViewModel;
            BlockedUrlSettingsModel editedWebsite = viewModel.GetModel();
            // A result is used only when the model exists, is valid, and has a non-blank URL and
            // Name. Otherwise the window's output is discarded.
            if (editedWebsite != null
                && viewModel.IsValid
                && !string.IsNullOrWhiteSpace(editedWebsite.URL)
                && !string.IsNullOrWhiteSpace(editedWebsite.Name))
            {
                if (isEditing)
                {
                    // The target is found again by its selection flag. Assigning it through the
                    // SelectedWebsite setter also flips that flag.
                    SelectedWebsite = BlockedWebsites.Where(w => w.SelectedWebsiteProp).FirstOrDefault();
                    if (SelectedWebsite != null)
                    {
                        // The duplicate check skips the entry being replaced, so an edit that
                        // keeps the same URL and Type is accepted.
                        if (BlockedWebsites.Any(w => IsSameWebsite(w, editedWebsite) && !ReferenceEquals(w, SelectedWebsite)))
                        {
                            MessageBox.Show(StringTable.rq(-586883790), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Error);
                            editedWebsite.SelectedWebsiteProp = false;
                        }
                        else
                        {
                            // Replaces the entry at the same index to keep its position, and wires
                            // the new object's Click handler.
                            int index = BlockedWebsites.IndexOf(SelectedWebsite);
                            BlockedWebsites.RemoveAt(index);
                            BlockedWebsites.Insert(index, editedWebsite);
                            editedWebsite.Click += OnWebsiteClick;
                        }
                    }
                }
                else if (BlockedWebsites.Any(w => IsSameWebsite(w, editedWebsite)))
                {
                    MessageBox.Show(StringTable.rq(-586883790), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    BlockedWebsites.Add(editedWebsite);
                    editedWebsite.Click += OnWebsiteClick;
                }
                ResetSelection();
            }
        }
        // These resets run whatever the outcome, including a failed cast or a rejected result, so
        // the screen is always enabled again.
        SelectedWebsite = null;
        Enable = true;
        isEditing = false;
    }

    /// <summary>
    /// URLs are compared with invariant culture, ignoring case. For example, "ABC" and "abc" with
    /// equal Type count as the same website.
    /// </summary>
    private static bool IsSameWebsite(BlockedUrlSettingsModel website, BlockedUrlSettingsModel other)
    {
        return website.URL.Equals(other.URL, StringComparison.InvariantCultureIgnoreCase)
            && website.Type.Equals(other.Type);
    }

    /// <summary>
    /// Bound from the single-app warning window, whose DataContext is this view model.
    /// </summary>
    public ICommand Yes
    {
        get
        {
            if (yesCommand == null)
            {
                yesCommand = new RelayCommand(param => ConfirmSingleAppModeOff());
            }
            return yesCommand;
        }
    }

    /// <summary>
    /// Turns single-app mode off before closing the warning. AddWebsite sets isEditing to false
    /// before showing the warning, so the add window opens next.
    /// </summary>
    private void ConfirmSingleAppModeOff()
    {
        rootModel.singleAppModel.SingleAppMode = false;
        CloseWarningWindow();
        if (!isEditing)
        {
            ShowWebsiteWindow(null);
        }
    }

    public ICommand No
    {
        get
        {
            if (noCommand == null)
            {
                noCommand = new RelayCommand(param => CancelSingleAppModeOff());
            }
            return noCommand;
        }
    }

    private void CancelSingleAppModeOff()
    {
        CloseWarningWindow();
    }

    public ObservableCollection<BlockedUrlSettingsModel> BlockedWebsites
    {
        get { return rootModel.blockedWebsitesModel.blockedWebsites; }
        set
        {
            rootModel.blockedWebsitesModel.blockedWebsites = value;
            OnPropertyChanged(StringTable.rq(-586899222));
        }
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
    /// A non-null value has its flag toggled, so assigning the same entry twice selects it and then
    /// deselects it. Assigning null leaves every flag untouched.
    /// </summary>
    public BlockedUrlSettingsModel SelectedWebsite
    {
        get { return selectedWebsite; }
        set
        {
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
        get { return column1Width; }
        set
        {
            column1Width = value;
            OnPropertyChanged(StringTable.rq(-586884900));
        }
    }

    public double Column2Width
    {
        get { return column2Width; }
        set
        {
            column2Width = value;
            OnPropertyChanged(StringTable.rq(-586884885));
        }
    }

    public double Column3Width
    {
        get { return column3Width; }
        set
        {
            column3Width = value;
            OnPropertyChanged(StringTable.rq(-586884874));
        }
    }

    /// <summary>
    /// False both when the list is null and when it is empty.
    /// </summary>
    public bool CanSelect
    {
        get
        {
            if (BlockedWebsites == null)
            {
                return false;
            }
            return BlockedWebsites.Count > 0;
        }
    }

    public Visibility MessageBoxVisible
    {
        get { return messageBoxVisible; }
        set
        {
            messageBoxVisible = value;
            OnPropertyChanged(StringTable.rq(-586885008));
        }
    }

    public Visibility SingleAppModeWarningVisible
    {
        get { return singleAppModeWarningVisible; }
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
                removeCommand = new RelayCommand(param => RemoveSelectedWebsites());
            }
            return removeCommand;
        }
    }

    public bool SelectAll
    {
        get { return selectAll; }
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
                selectAllCommand = new RelayCommand(param => ApplySelectAll());
            }
            return selectAllCommand;
        }
    }

    private void ApplySelectAll()
    {
        SetSelection(SelectAll);
    }

    /// <summary>
    /// Errors when the list is empty or nothing is flagged. Otherwise it asks for confirmation,
    /// using a singular or plural message depending on the selected count.
    /// </summary>
    private void RemoveSelectedWebsites()
    {
        if (BlockedWebsites.Count == 0)
        {
            MessageBox.Show(StringTable.rq(-586883700), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        int selectedCount = BlockedWebsites.Where(w => w.SelectedWebsiteProp).Count();
        if (selectedCount == 0)
        {
            MessageBox.Show(StringTable.rq(-586883692), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Error);
        }
        else if (MessageBox.Show(selectedCount == 1 ? StringTable.rq(-586883509) : StringTable.rq(-586883557), StringTable.rq(-586883462), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
        {
            // Relies on SelectAll matching the flags; when it is set, every entry is removed at
            // once.
            if (SelectAll)
            {
                BlockedWebsites.Clear();
            }
            else
            {
                // ToList takes a snapshot, so removing items does not break the enumeration over
                // BlockedWebsites.
                foreach (BlockedUrlSettingsModel website in BlockedWebsites.Where(w => w.SelectedWebsiteProp).ToList())
                {
                    int index = BlockedWebsites.IndexOf(website);
                    BlockedWebsites.RemoveAt(index);
                }
            }
        }
        // Refills the visible list from the front of hiddenWebsites up to two entries. Example:
        // with 2 visible and 3 hidden, removing one brings hidden[0] in and leaves 2 hidden.
        if (!rootModel.isLicensed && BlockedWebsites.Count < 2 && hiddenWebsites.Count != 0)
        {
            while (hiddenWebsites.Count != 0 && BlockedWebsites.Count < 2)
            {
                BlockedWebsites.Add(hiddenWebsites[0]);
                hiddenWebsites.RemoveAt(0);
            }
        }
        ResetSelection();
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

    /// <summary>
    /// Setting the field to null makes a second call do nothing.
    /// </summary>
    private void CloseWarningWindow()
    {
        if (singleAppModeWarningWindow != null)
        {
            singleAppModeWarningWindow.Close();
            singleAppModeWarningWindow = null;
        }
    }

    /// <summary>
    /// Adding is allowed when licensed or when fewer than two entries exist; otherwise the
    /// activation result is shown. In single-app mode, a modal warning opens first, and its Yes and
    /// No commands decide whether the add window follows.
    /// </summary>
    private void AddWebsite()
    {
        if (rootModel.isLicensed || BlockedWebsites.Count < 2)
        {
            if (SingleAppMode)
            {
                singleAppModeWarningWindow = new SingleAppModeWarningWindow();
                singleAppModeWarningWindow.DataContext = this;
                isEditing = false;
                singleAppModeWarningWindow.ShowDialog();
                return;
            }
            ShowWebsiteWindow(null);
            return;
        }
        ShowActivationResult(true);
    }

    public ICommand Edit
    {
        get
        {
            if (editCommand == null)
            {
                editCommand = new RelayCommand(param => EditSelectedWebsite());
            }
            return editCommand;
        }
    }

    /// <summary>
    /// Editing needs exactly one flagged entry. Zero flagged and several flagged each show their
    /// own error.
    /// </summary>
    private void EditSelectedWebsite()
    {
        if (BlockedWebsites.Count > 0)
        {
            var selected = BlockedWebsites.Where(w => w.SelectedWebsiteProp).ToList();
            if (selected.Count == 0)
            {
                MessageBox.Show(StringTable.rq(-586883692), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (selected.Count == 1)
            {
                isEditing = true;
                ShowWebsiteWindow(selected[0]);
                return;
            }
            MessageBox.Show(StringTable.rq(-586883653), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        MessageBox.Show(StringTable.rq(-586883700), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Error);
    }

    public ICommand Done
    {
        get
        {
            if (doneCommand == null)
            {
                doneCommand = new RelayCommand(param => SaveAndClose());
            }
            return doneCommand;
        }
    }

    /// <summary>
    /// Hidden entries are restored before the save so the stored model is complete. The display
    /// event is unsubscribed last.
    /// </summary>
    private void SaveAndClose()
    {
        ClearSelection();
        RestoreHiddenWebsites();
        SettingsLoader.PropagateIconSettings(ref rootModel);
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        RestoreTitleAndNotify();
        SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged;
    }

    public void RestoreTitleAndNotify()
    {
        if (mainMenu != null)
        {
            mainMenu.TitleText = previousTitle;
        }
        if (Changed != null)
        {
            // The event is raised with null arguments.
            Changed(this, null);
        }
    }

    private void ClearSelection()
    {
        foreach (BlockedUrlSettingsModel website in BlockedWebsites)
        {
            website.SelectedWebsiteProp = false;
        }
    }

    private void SetSelection(bool selected)
    {
        foreach (BlockedUrlSettingsModel website in BlockedWebsites)
        {
            website.SelectedWebsiteProp = selected;
        }
    }

    /// <summary>
    /// Clears SelectAll and then every entry's flag, so nothing stays selected after a list change.
    /// </summary>
    private void ResetSelection()
    {
        OnPropertyChanged(StringTable.rq(-586883813));
        SelectAll = false;
        SetSelection(SelectAll);
    }

    /// <summary>
    /// True when every entry is flagged. An empty list also gives true, because 0 equals 0.
    /// </summary>
    private void UpdateSelectAll()
    {
        bool allSelected = BlockedWebsites.Where(w => w.SelectedWebsiteProp).Count() == BlockedWebsites.Count;
        SelectAll = allSelected;
    }
}
