#region  References
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Logger;
using Views;
#endregion

#region ApplicationSettingsViewModel
public sealed class ApplicationSettingsViewModel : ViewModelBase, IViewModel
{
    #region Local Variables

    /// <summary>
    /// Determines applications hidden in the free version
    /// </summary>
    public ObservableCollection<ApplicationSettingsModel> HiddenApplications = new ObservableCollection<ApplicationSettingsModel>();

    /// <summary>
    /// to Enable the Control
    /// </summary>
    public bool IsEnabledFlag = true;

    /// <summary>
    /// Raised when the settings are done
    /// </summary>
    private EventHandler<EventArgs> finished;

    /// <summary>
    /// Raised when the message box is closed
    /// </summary>
    private EventHandler<EventArgs> messageBoxClosed;

    /// <summary>
    /// Window for adding an application
    /// </summary>
    private ApplicationSettingsWindow applicationSettingsWindow;

    /// <summary>
    /// View model of the window for adding an application
    /// </summary>
    private ApplicationEditorViewModel applicationEditorViewModel;

    /// <summary>
    /// SelectedItem Enitity
    /// </summary>
    private ApplicationSettingsModel entity;

    /// <summary>
    /// Another Instance of Selected Applcation
    /// </summary>
    private ApplicationSettingsModel editModel;

    /// <summary>
    /// Another instance of App for adding
    /// </summary>
    private ApplicationSettingsModel appSetInstance;

    /// <summary>
    /// Another instance of SelectedApplication
    /// </summary>
    private ApplicationSettingsModel selectedApplication;

    /// <summary>
    /// Main menu view model
    /// </summary>
    private MainMenuViewModel mainMenuViewModel;

    /// <summary>
    /// Represent MessageBox Visibility
    /// </summary>
    private Visibility messageBoxVisible = Visibility.Collapsed;

    /// <summary>
    /// Represent SingleApplicationWarning Visibility
    /// </summary>
    private Visibility singleAppWarningVisible = Visibility.Collapsed;

    /// <summary>
    /// ApplicationSettingsview Visibility
    /// </summary>
    private bool applicationSettingsVisible;

    /// <summary>
    /// Represent MessageBoxView Control
    /// </summary>
    private MessageBoxViewModel messageBoxModel;

    /// <summary>
    /// Determines column1width
    /// Use To resize Grid Layout
    /// </summary>
    private double column1Width;

    /// <summary>
    /// Determines column2width
    /// Use To resize Grid Layout
    /// </summary>
    private double column2Width;

    /// <summary>
    /// Determine column3width
    /// Use To resize Grid Layout
    /// </summary>
    private double column3Width;

    private Utility.Common.RelayCommand add;

    private Utility.Common.RelayCommand edit;

    private Utility.Common.RelayCommand remove;

    private Utility.Common.RelayCommand yes;

    private Utility.Common.RelayCommand selectAll_Click;

    private Utility.Common.RelayCommand no;

    private Utility.Common.RelayCommand done;

    /// <summary>
    /// Determine column4width
    /// Use To resize Grid Layout
    /// </summary>
    private double column4Width;

    /// <summary>
    /// Determine whether the app settings edit is visible
    /// </summary>
    private bool applicationSettingsEditVisible;

    /// <summary>
    /// Determines single application mode window opened or not
    /// </summary>
    private SingleAppModeNoteWindow SettingsWindow;

    /// <summary>
    /// Determines whether adding app through this window
    /// </summary>
    private bool isAddApplicationWithinSAMWindow;

    /// <summary>
    /// Determines whether all items are selected in alowedapp list
    /// </summary>
    private bool selectAll;

    /// <summary>
    /// Determines visible application
    /// </summary>
    private ObservableCollection<ApplicationSettingsModel> visibleApplications = new ObservableCollection<ApplicationSettingsModel>();
    #endregion

    /// <summary>
    /// Orginal Header of window
    /// </summary>
    private string originalTitle;

    public ApplicationSettingsViewModel(RootModel initRootModel, MainMenuViewModel mainMenuViewModel)
    {
        if (mainMenuViewModel != null)
        {
            // The current title is kept before being replaced, so that NotifyFinished can restore
            // it.
            originalTitle = mainMenuViewModel.TitleText;
        }

        this.mainMenuViewModel = mainMenuViewModel;
        if (this.mainMenuViewModel != null)
        {
            this.mainMenuViewModel.TitleText = Resources.ApplicationSettings_Title;
        }
        this.rootModel = initRootModel;
        this.SetColumnsWidth();
        this.HideExtraApplications();
        // Column widths are recomputed whenever the display settings change, for example after a
        // resolution change. DoneClicked detaches this handler.
        SystemEvents.DisplaySettingsChanged += this.SystemEvents_DisplaySettingsChanged;
    }

    #region Finished
    /// <summary>
    /// Subscribes a handler raised when the settings are done
    /// </summary>
    /// <param name="value">Determines handler</param>
    public void SubscribeFinished(EventHandler<EventArgs> value)
    {
        // Delegate.Combine and Delegate.Remove treat null as an empty list. Removing a handler
        // that was never added leaves the list unchanged.
        this.finished = (EventHandler<EventArgs>)Delegate.Combine(this.finished, value);
    }

    /// <summary>
    /// Unsubscribes a handler raised when the settings are done
    /// </summary>
    /// <param name="value">Determines handler</param>
    public void UnsubscribeFinished(EventHandler<EventArgs> value)
    {
        this.finished = (EventHandler<EventArgs>)Delegate.Remove(this.finished, value);
    }
    #endregion

    #region MessageBoxClosed
    /// <summary>
    /// Subscribes a handler raised when the message box is closed
    /// </summary>
    /// <param name="value">Determines handler</param>
    public void SubscribeMessageBoxClosed(EventHandler<EventArgs> value)
    {
        this.messageBoxClosed = (EventHandler<EventArgs>)Delegate.Combine(this.messageBoxClosed, value);
    }

    /// <summary>
    /// Unsubscribes a handler raised when the message box is closed
    /// </summary>
    /// <param name="value">Determines handler</param>
    public void UnsubscribeMessageBoxClosed(EventHandler<EventArgs> value)
    {
        this.messageBoxClosed = (EventHandler<EventArgs>)Delegate.Remove(this.messageBoxClosed, value);
    }
    #endregion

    /// <summary>
    /// Handles event to set Column2 width
    /// </summary>
    /// <param name="sender">Determines sender</param>
    /// <param name="e">Determines event data</param>
    private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
    {
        this.SetColumnsWidth();
    }

    /// <summary>
    /// Sets the column width
    /// </summary>
    private void SetColumnsWidth()
    {
        double width = SystemParameters.PrimaryScreenWidth;
        // The four fractions sum to 1.0, minus 6.5 units in total. At a width of 1920 this gives
        // 192, 668.5, 669 and 384, totalling 1913.5.
        this.Column1Width = width * 0.1;
        this.Column2Width = (width * 0.35) - 3.5;
        this.Column3Width = (width * 0.35) - 3;
        this.Column4Width = width * 0.2;
    }

    #region HideExtraApplications
    /// <summary>
    /// Limits items for free version
    /// </summary>
    public void HideExtraApplications()
    {
        if (!this.rootModel.isLicensed)
        {
            if (AllowedApplication.Count > 2)
            {
                // In the free version only the first two apps stay in the list. Entries from index
                // 2 onward are copied to HiddenApplications in their existing order. For example,
                // with five apps, items 2, 3 and 4 are hidden and items 0 and 1 remain.
                for (int index = 2; index < AllowedApplication.Count; index++)
                {
                    this.HiddenApplications.Add(AllowedApplication[index]);
                }

                int limit = AllowedApplication.Count - 1;

                // Removal runs from the last index downward, so no remaining item shifts position
                // while the tail is trimmed. The loop ends once exactly two items are left.
                while (AllowedApplication.Count != 2)
                {
                    AllowedApplication.RemoveAt(limit);
                    limit--;
                }
            }
        }

        // Only the items still visible get HandleClick here; hidden items are subscribed to
        // nothing. SettingsViewUnSelectAll removes these subscriptions again on Done.
        foreach (var item in AllowedApplication)
        {
            item.Click += this.HandleClick;
        }
    }
    #endregion

    #region RefreshModel
    /// <summary>
    /// Update Root Model
    /// </summary>
    /// <param name="newRoot">New root model</param>
    public void RefreshModel(RootModel newRoot)
    {
        this.rootModel = newRoot;
        // The getter reads from the new root, so only a change notification is needed for bindings
        // to pick it up.
        this.RefreshAllowedApplications();
    }
    #endregion

    #region  ApplicationSettingsVisible Property
    /// <summary>
    /// Get and set Visibility 
    /// </summary>
    public bool ApplicationSettingsVisible
    {
        get
        {
            return this.applicationSettingsVisible;
        }

        set
        {
            if (this.applicationSettingsVisible != value)
            {
                this.applicationSettingsVisible = value;
                this.OnPropertyChanged();
            }
        }
    }
    #endregion

    #region MessageBoxVisible
    /// <summary>
    /// Get or set a value indicating when the to Show MEssageBoxViewModel
    /// </summary>
    public Visibility MessageBoxVisible
    {
        get
        {
            return this.messageBoxVisible;
        }

        set
        {
            this.messageBoxVisible = value;
            this.OnPropertyChanged();
        }
    }
    #endregion

    #region SingleAppModeWarningVisible
    /// <summary>
    /// Gets or sets a value indicating Visibilty Warning Message
    /// </summary>
    public Visibility SingleAppModeWarningVisible
    {
        get
        {
            return this.singleAppWarningVisible;
        }
        set
        {
            this.singleAppWarningVisible = value;
            this.OnPropertyChanged();
        }
    }
    #endregion

    #region MessageBoxViewModel
    /// <summary>
    /// Gets or sets a value representing a Message Box View Model.
    /// </summary>
    public MessageBoxViewModel messageBoxViewModel
    {
        get
        {
            return this.messageBoxModel;
        }

        set
        {
            this.messageBoxModel = value;
            // The value must not be null. Each assignment adds another subscription to the new
            // view model's IsEditMessageBoxVisible.
            this.messageBoxModel.IsEditMessageBoxVisible += this.MessageBoxView_IsEditMessageBoxVisible;
            this.OnPropertyChanged();
        }
    }
    #endregion

    #region Column1Width Property
    /// <summary>
    /// Gets or sets column 1 width
    /// </summary>
    public double Column1Width
    {
        get
        {
            return this.column1Width;
        }

        set
        {
            this.column1Width = value;
            this.OnPropertyChanged();
        }
    }
    #endregion

    #region Column2Width Property
    /// <summary>
    /// Gets or sets column 2 width
    /// </summary>
    public double Column2Width
    {
        get
        {
            return this.column2Width;
        }

        set
        {
            this.column2Width = value;
            this.OnPropertyChanged();
        }
    }
    #endregion

    #region Column3Width Property
    /// <summary>
    /// Gets or sets column 3 width
    /// </summary>
    public double Column3Width
    {
        get
        {
            return this.column3Width;
        }

        set
        {
            this.column3Width = value;
            this.OnPropertyChanged();
        }
    }
    #endregion

    #region Column4Width Property
    /// <summary>
    /// Gets or sets column 4 width
    /// </summary>
    public double Column4Width
    {
        get
        {
            return this.column4Width;
        }

        set
        {
            this.column4Width = value;
            this.OnPropertyChanged();
        }
    }
    #endregion

    #region  CanSelect
    /// <summary>
    /// Gets a value indicating When to Activate Control
    /// </summary>
    public bool CanSelect
    {
        get
        {
            // False when the list is null or empty.
            return this.AllowedApplication != null ? this.AllowedApplication.Count > 0 : false;
        }
    }
    #endregion

    #region ApplicationSettingsEditVisible
    /// <summary>
    /// Gets or sets a value indicating whether the app settings edit visible
    /// </summary>
    public bool ApplicationSettingsEditVisible
    {
        get
        {
            return this.applicationSettingsEditVisible;
        }
        set
        {
            if (this.applicationSettingsEditVisible != value)
            {
                this.applicationSettingsEditVisible = value;
                this.OnPropertyChanged();
            }
        }
    }
    #endregion

    #region Enable
    /// <summary>
    /// Gets or sets whether enabled or not
    /// </summary>
    public bool Enable
    {
        get
        {
            return this.IsEnabledFlag;
        }
        set
        {
            this.IsEnabledFlag = value;
            this.OnPropertyChanged();
        }
    }
    #endregion

    #region Add Command
    /// <summary>
    /// Add Button For Adding Application 
    /// </summary>
    public ICommand Add
    {
        get
        {
            if (this.add == null)
            {
                this.add = new Utility.Common.RelayCommand(this.AddClicked);
            }

            return this.add;
        }
    }
    #endregion

    #region Edit Command
    /// <summary>
    /// Edit Button for editing Application
    /// </summary>
    public ICommand Edit
    {
        get
        {
            if (this.edit == null)
            {
                this.edit = new Utility.Common.RelayCommand(this.EditClicked);
            }

            return this.edit;
        }
    }
    #endregion

    #region Remove Command
    /// <summary>
    /// Remove Button for removing Application
    /// </summary>
    public ICommand Remove
    {
        get
        {
            if (this.remove == null)
            {
                this.remove = new Utility.Common.RelayCommand(p => this.RemoveClicked());
            }

            return this.remove;
        }
    }
    #endregion

    #region Yes Command
    /// <summary>
    /// Yes button
    /// </summary>
    public ICommand Yes
    {
        get
        {
            if (this.yes == null)
            {
                this.yes = new Utility.Common.RelayCommand(this.YesClicked);
            }

            return this.yes;
        }
    }
    #endregion

    #region SelectAll_Click Command
    /// <summary>
    /// selecta all Button
    /// </summary>
    public ICommand SelectAll_Click
    {
        get
        {
            if (this.selectAll_Click == null)
            {
                this.selectAll_Click = new Utility.Common.RelayCommand(this.OnSelectAll_ClickClicked);
            }

            return this.selectAll_Click;
        }
    }

    private void SelectAll_ClickClicked()
    {
        this.UpdateAllSelections(this.SelectAll);
    }
    #endregion

    #region No Command
    /// <summary>
    /// No Button
    /// </summary>
    public ICommand No
    {
        get
        {
            if (this.no == null)
            {
                this.no = new Utility.Common.RelayCommand(p => this.NoClicked());
            }

            return this.no;
        }
    }
    #endregion

    #region Done Command
    /// <summary>
    /// Done Button
    /// </summary>
    public ICommand Done
    {
        get
        {
            if (this.done == null)
            {
                this.done = new Utility.Common.RelayCommand(p => this.DoneClicked());
            }

            return this.done;
        }
    }
    #endregion

    #region VisibleApplications
    /// <summary>
    /// Gets or sets Application
    /// </summary>
    public ObservableCollection<ApplicationSettingsModel> VisibleApplications
    {
        get
        {
            return this.visibleApplications;
        }
        set
        {
            this.visibleApplications = value;
            this.OnPropertyChanged();
        }
    }
    #endregion

    #region AllowedApplication
    /// <summary>
    /// Gets or sets Application
    /// </summary>
    public ObservableCollection<ApplicationSettingsModel> AllowedApplication
    {
        get
        {
            // This is a view over the root model's list, not a copy. Every add, remove and clear
            // in this class changes the model that DoneClicked saves.
            return this.rootModel.allowedAppsModel.allowedapps;
        }
        set
        {
            this.rootModel.allowedAppsModel.allowedapps = value;
            this.OnPropertyChanged();
        }
    }
    #endregion

    #region SelectedItem
    /// <summary>
    /// get and set Entities to Selected Index
    /// </summary>
    public ApplicationSettingsModel SelectedItem
    {
        get
        {
            return this.entity;
        }

        set
        {
            if (value != null)
            {
                // Each assignment toggles the item's selection rather than setting it, so
                // assigning the same item twice undoes the first toggle. Null skips the toggle and
                // only clears the current item.
                value.AppSelectedProp = value.AppSelectedProp ? false : true;
                this.SelectAllCommand();
            }

            this.entity = value;
            this.OnPropertyChanged();
        }
    }
    #endregion

    #region SelectAll
    /// <summary>
    /// Gets or sets a value indicating select all
    /// </summary>
    public bool SelectAll
    {
        get
        {
            return this.selectAll;
        }
        set
        {
            this.selectAll = value;
            this.OnPropertyChanged();
        }
    }
    #endregion

    #region ApplicationSettingsView
    /// <summary>
    /// Opens the window for adding an application
    /// </summary>
    private void ApplicationSettingsView()
    {
        this.applicationSettingsWindow = new ApplicationSettingsWindow();
        this.applicationEditorViewModel = new ApplicationEditorViewModel(this.rootModel);
        this.applicationEditorViewModel.PickerClosed += this.ApplicationSettingsView_EditButtonPressed;
        this.applicationSettingsWindow.DataContext = this.applicationEditorViewModel;
        this.applicationSettingsWindow.Closed += this.ApplicationSettingsView_Closed;

        // The view stays disabled while an editor window is open. The Closed handlers set Enable
        // back to true.
        this.Enable = false;
        this.applicationSettingsWindow.Show();
        WindowManager.LaunchTouchKeyboard(this.rootModel);
    }
    #endregion

    #region ApplicationSettingsView_EditButtonPressed Event Listener
    /// <summary>
    /// Handles event raised when the picker of the add window closes
    /// </summary>
    /// <param name="sender">Determines sender</param>
    /// <param name="e">Determines event data</param>
    private void ApplicationSettingsView_EditButtonPressed(object sender, EventArgs e)
    {
        // The handler detaches itself, so it runs once for each add window.
        this.applicationEditorViewModel.PickerClosed -= this.ApplicationSettingsView_EditButtonPressed;
        this.ShowAllAppParams();
    }
    #endregion

    #region ShowAllAppParams
    /// <summary>
    /// Show the full ApplicationView
    /// </summary>
    private void ShowAllAppParams()
    {
        // ApplicationSettingsView_Closed sets this field to null, so a picker event arriving after
        // close does nothing.
        if (this.applicationSettingsWindow != null)
        {
            ApplicationSettingsModel appModel = this.applicationEditorViewModel.GetSettings();
            ApplicationSettingsModel dummy = new ApplicationSettingsModel();
            // If every compared field still equals a freshly constructed model, no app was picked.
            // The window is closed instead of shown again, and closing it raises Closed, which
            // runs ApplicationSettingsView_Closed.
            if (appModel.Label == dummy.Label)
            {
                if (appModel.ExePath == dummy.ExePath && appModel.Parameter == dummy.Parameter && appModel.IconPath == dummy.IconPath && appModel.LaunchAtStarup == dummy.LaunchAtStarup && appModel.HideIconOnHomeScreen == dummy.HideIconOnHomeScreen && appModel.RunAsAdmin == dummy.RunAsAdmin)
                {
                    this.applicationSettingsWindow.Close();
                    return;
                }
            }

            this.applicationSettingsWindow.Show();
            WindowManager.LaunchTouchKeyboard(this.rootModel);
        }
    }
    #endregion

    #region AddClicked
    /// <summary>
    /// Clciking On Add Button
    /// </summary>
    /// <param name="obj">Go to next steps for adding</param>
    private void AddClicked(object obj)
    {
        if (this.CanAddApplication)
        {
            if (this.SingleAppMode)
            {
                // In single app mode, the note window opens modally with this view model as its
                // context. Yes turns single app mode off and then opens the add window, because
                // isAddApplicationWithinSAMWindow is false. No only closes the note window.
                this.SettingsWindow = new SingleAppModeNoteWindow();
                this.SettingsWindow.DataContext = this;
                this.isAddApplicationWithinSAMWindow = false;
                this.SettingsWindow.ShowDialog();
            }
            else
            {
                this.ApplicationSettingsView();
            }
        }
        else
        {
            this.ShowActivationResult(false);
        }
    }
    #endregion

    #region EditClicked
    /// <summary>
    /// Clicking on Edit Button
    /// </summary>
    /// <param name="obj">steps for Editing</param>
    private void EditClicked(object obj)
    {
        if (this.AllowedApplication.Count > 0)
        {
            List<ApplicationSettingsModel> selectedApps = this.AllowedApplication.Where(n => n.AppSelectedProp).ToList();

            if (selectedApps.Count == 0)
            {
                MessageBox.Show(Resources.NothingIsSelected, Resources.SureLockTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else if (selectedApps.Count == 1)
            {
                int index = this.AllowedApplication.IndexOf(selectedApps[0]);
                this.Enable = false;
                EditApplicationWindow appWindow = new EditApplicationWindow();
                ApplicationSettingsModel selectedAppToDisplay = this.AllowedApplication[index];
                ApplicationEditorViewModel editApplicationViewModel = new ApplicationEditorViewModel(this.rootModel, selectedAppToDisplay);
                appWindow.DataContext = editApplicationViewModel;
                appWindow.Closed += this.ApplicationSettingsEditWindow_Closed;
                appWindow.Show();
                WindowManager.LaunchTouchKeyboard(this.rootModel);
            }
            else
            {
                MessageBox.Show(Resources.ApplicationSettingsOnlyOneApplication, Resources.SureLockTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        else
        {
            MessageBox.Show(Resources.ApplicationSettingsPleaseAddApplicationInAllowedList, Resources.SureLockTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }
    #endregion

    #region  RemoveClicked
    /// <summary>
    /// Clicking on Remove Button
    /// </summary>
    private void RemoveClicked()
    {
        ApplicationSettingsModel selectedApplication = default(ApplicationSettingsModel);
        if (this.AllowedApplication.Count == 0)
        {
            MessageBox.Show(Resources.ApplicationSettingsPleaseAddApplicationInAllowedList, Resources.SureLockTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
        else
        {
            int allowedAppsCount = this.AllowedApplication.Where(app => app.AppSelectedProp).Count();
            if (allowedAppsCount == 0)
            {
                MessageBox.Show(Resources.NothingIsSelected, Resources.SureLockTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                // The confirmation text is singular for one selected app and plural for several.
                if (MessageBox.Show(allowedAppsCount == 1 ? Resources.DeleteSelectedItem : Resources.DeleteSelectedItems, Resources.ConfirmTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    if (this.SelectAll == true)
                    {
                        // With every app selected, the whole list goes, so no shortcut can still
                        // point to a valid index. They are all cleared together.
                        this.AllowedApplication.Clear();
                        this.rootModel.keyboardFiltering.Shortcuts.KeyboardShortcuts.Clear();
                    }
                    else
                    {
                        // ToList takes a snapshot first, because removing from AllowedApplication
                        // while enumerating it directly would throw.
                        foreach (var app in this.AllowedApplication.Where(n => n.AppSelectedProp).ToList())
                        {
                            selectedApplication = app;
                            // The index is looked up again on every pass, because each earlier
                            // removal shifts the positions of the later items.
                            int appIndex = this.AllowedApplication.IndexOf(selectedApplication);
                            this.AllowedApplication.RemoveAt(appIndex);
                            // Keyboard shortcuts refer to an app by its index in
                            // AllowedApplication. Shortcuts for the removed index are deleted, and
                            // those above it move down by one. For example, removing index 1 from
                            // four apps deletes shortcuts for 1 and renumbers 2 to 1 and 3 to 2.
                            var keyboardSHortcuts = this.rootModel.keyboardFiltering.Shortcuts.KeyboardShortcuts.Where(n => n.Application == appIndex).ToList();
                            if (keyboardSHortcuts.Count != 0)
                            {
                                keyboardSHortcuts.ForEach(x => this.DeleteKeyboardShortcut(x));
                            }

                            this.rootModel.keyboardFiltering.Shortcuts.KeyboardShortcuts.Where(n => n.Application > appIndex).ToList().ForEach(x => x.Application--);
                        }
                    }
                }
            }

            // This runs whenever the list was not empty on entry, even if nothing was selected or
            // the user answered No. In the free version it refills the list up to two items from
            // the hidden apps.
            if (!this.rootModel.isLicensed && this.AllowedApplication.Count < 2 && this.HiddenApplications.Count != 0)
            {
                // The index stays at 0 and has no increment, because RemoveAt(0) moves the next
                // hidden app to the front. The loop stops when two apps are visible or nothing
                // hidden is left.
                for (int index = 0; index < this.HiddenApplications.Count && this.AllowedApplication.Count < 2;)
                {
                    this.AllowedApplication.Add(this.HiddenApplications[index]);
                    this.HiddenApplications.RemoveAt(index);
                }
            }

            this.ResetSelections();
        }
    }
    #endregion

    #region YesClicked
    /// <summary>
    /// Clicking on yes button
    /// </summary>
    private void YesClicked(object obj)
    {
        // Single app mode is switched off before the add window opens.
        this.rootModel.singleAppModel.SingleAppMode = false;
        this.CloseSettingsWindow();
        if (!this.isAddApplicationWithinSAMWindow)
        {
            this.ApplicationSettingsView();
        }
    }
    #endregion

    #region SelectAll_ClickClicked
    /// <summary>
    /// select and deselect all
    /// </summary>
    /// <param name="obj">do stfs for select dselecst all</param>
    private void OnSelectAll_ClickClicked(object obj)
    {
        this.SelectAll_ClickClicked();
    }
    #endregion

    #region NoClicked
    /// <summary>
    /// Clicking on No Button
    /// </summary>
    private void NoClicked()
    {
        this.CloseSettingsWindow();
    }
    #endregion

    #region RestoreHiddenApplications
    /// <summary>
    /// Restores the applications hidden in the free version
    /// </summary>
    public void RestoreHiddenApplications()
    {
        if (!this.rootModel.isLicensed && this.HiddenApplications.Count != 0)
        {
            for (int index = 0; index < this.HiddenApplications.Count; index++)
            {
                this.AllowedApplication.Add(this.HiddenApplications[index]);
            }

            this.HiddenApplications.Clear();
        }
    }
    #endregion

    #region DoneClicked
    /// <summary>
    /// Get Back to previous Module Xml
    /// </summary>
    private void DoneClicked()
    {
        // The order matters. Selections and click handlers are dropped first. Hidden apps are put
        // back before saving, so the file keeps the full list. Hidden apps are appended after the
        // visible ones.
        this.SettingsViewUnSelectAll();
        this.RestoreHiddenApplications();
        SettingsLoader.PropagateIconSettings(ref this.rootModel);
        AppHelpers.SaveModelToFile(this.rootModel, string.Empty, false);
        this.NotifyFinished();
        // SystemEvents is static, so its handler keeps this instance reachable until this line
        // removes it. Done is the only place here that removes it.
        SystemEvents.DisplaySettingsChanged -= this.SystemEvents_DisplaySettingsChanged;
    }
    #endregion

    #region NotifyFinished
    /// <summary>
    /// Sets the window header name and raises the finished event
    /// </summary>
    public void NotifyFinished()
    {
        if (this.mainMenuViewModel != null)
        {
            this.mainMenuViewModel.TitleText = this.originalTitle;
        }

        if (this.finished != null)
        {
            // The event is raised with null EventArgs, so handlers must not read e.
            this.finished(this, null);
        }
    }
    #endregion

    #region RefreshAllowedApplications
    /// <summary>
    /// Refreshes collections
    /// </summary>
    internal void RefreshAllowedApplications()
    {
        this.OnPropertyChanged("AllowedApplication");
    }
    #endregion

    #region ApplicationSettingsEditWindow_Closed
    /// <summary>
    /// Hanldes event raised by Application settings close window after editing app.
    /// </summary>
    private void ApplicationSettingsEditWindow_Closed(object sender, EventArgs e)
    {
        // This handler is attached only to EditApplicationWindow in EditClicked, so the cast
        // holds. The sender's DataContext must be an ApplicationEditorViewModel.
        ApplicationEditorViewModel appVM = (ApplicationEditorViewModel)(sender as EditApplicationWindow).DataContext;
        if (appVM.IsValid)
        {
            this.editModel = appVM.GetApplicationSettingsModelClone();
            this.selectedApplication = appVM.AssociatedApplication;
            try
            {
                // Trim requires a non-null ExePath. Any exception raised here or in the update is
                // logged. Enable is still restored below, so the list does not stay disabled.
                if (appVM.Label != null && !string.IsNullOrEmpty(appVM.ExePath.Trim()))
                {
                    this.UpdateApplication();
                    this.ValidateAndAdd();
                    // Once editModel is null, a later UpdateApplication call only re-enables the
                    // view.
                    this.editModel = null;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        this.Enable = true;
        // Selections may have changed while the editor was open, so SelectAll is recomputed.
        this.SelectAllCommand();
    }
    #endregion

    #region ApplicationSettingsView_Closed
    /// <summary>
    /// Hanldes event raised by Application settings close window
    /// </summary>
    private void ApplicationSettingsView_Closed(object sender, EventArgs e)
    {
        ApplicationEditorViewModel applicationEditor = (ApplicationEditorViewModel)((ApplicationSettingsWindow)sender).DataContext;
        if (applicationEditor.IsValid)
        {
            this.appSetInstance = applicationEditor.GetSettings();

            this.selectedApplication = applicationEditor.AssociatedApplication;

            if (this.appSetInstance.Label != null)
            {
                this.ContinueWithAppAddition();
                this.ValidateAndAdd();
                this.appSetInstance = null;
            }
        }

        // The window is closed by now, so the reference is dropped together with its editor view
        // model. The next Add creates fresh ones.
        this.applicationSettingsWindow.Closed -= this.ApplicationSettingsView_Closed;
        this.Enable = true;
        this.applicationSettingsWindow = null;
        this.applicationEditorViewModel = null;
    }
    #endregion

    #region  SelectAllCommand
    /// <summary>
    /// Selecting All Selected Ite
    /// </summary>
    private void SelectAllCommand()
    {
        // SelectAll is true only when every item is selected. With an empty list, 0 equals 0, so
        // it becomes true.
        bool valueToSET = this.AllowedApplication.Where(n => n.AppSelectedProp == true).Count() == this.AllowedApplication.Count;
        this.SelectAll = valueToSET;
    }
    #endregion

    #region SettingsViewUnSelectAll
    /// <summary>
    /// Unselect all selected items
    /// </summary>
    private void SettingsViewUnSelectAll()
    {
        foreach (var app in this.AllowedApplication)
        {
            app.AppSelectedProp = false;
            // The items belong to the root model, which this view model does not own. Detaching
            // here stops them from calling back into this instance after Done.
            app.Click -= this.HandleClick;
        }
    }
    #endregion

    #region HandleClick
    /// <summary>
    /// Handles click event of item
    /// </summary>
    /// <param name="sender">Determines sender</param>
    /// <param name="e">Determines event data</param>
    private void HandleClick(object sender, EventArgs e)
    {
        this.SelectAllCommand();
    }
    #endregion

    #region MessageBoxView_IsEditMessageBoxVisible
    /// <summary>
    /// Handles event raised when the message box is hidden
    /// </summary>
    private void MessageBoxView_IsEditMessageBoxVisible(object sender, EventArgs e)
    {
        this.MessageBoxVisible = Visibility.Hidden;
        this.Enable = true;
    }
    #endregion

    /// <summary>
    /// Update all selections
    /// </summary>
    /// <param name="isSelected">indicated whether selected or not</param>
    private void UpdateAllSelections(bool isSelected)
    {
        foreach (var app in this.AllowedApplication)
        {
            app.AppSelectedProp = isSelected;
        }
    }

    /// <summary>
    /// Clears all selections
    /// </summary>
    private void ResetSelections()
    {
        this.OnPropertyChanged(StringTable.rq(-586883813));
        this.SelectAll = false;
        this.UpdateAllSelections(this.SelectAll);
    }

    /// <summary>
    /// Deletes a keyboard shortcut
    /// </summary>
    /// <param name="shortcut">The shortcut to delete</param>
    private void DeleteKeyboardShortcut(KeyboardShortcutModel shortcut)
    {
        this.rootModel.keyboardFiltering.Shortcuts.KeyboardShortcuts.Remove(shortcut);
    }

    /// <summary>
    /// Closes settings window open during single appication mode
    /// </summary>
    private void CloseSettingsWindow()
    {
        if (this.SettingsWindow != null)
        {
            this.SettingsWindow.Close();
            this.SettingsWindow = null;
        }
    }

    /// <summary>
    /// Adds the new app unless it is already in the list
    /// </summary>
    private void ContinueWithAppAddition()
    {
        if (this.appSetInstance != null)
        {
            // A new app is rejected when its path matches an existing entry, ignoring case.
            // Clearing selectedApplication then makes the following ValidateAndAdd do nothing.
            if (AllowedApplication.Any(e => e.ExePathProp.Equals(this.appSetInstance.ExePathProp, StringComparison.InvariantCultureIgnoreCase)))
            {
                this.selectedApplication = null;
                MessageBox.Show(Resources.AppExistsMessage, Resources.SureLockTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                AllowedApplication.Add(this.appSetInstance);
                this.appSetInstance.Click += this.HandleClick;
                this.ResetSelections();
            }
        }

        // The view is re-enabled whether or not the app was added.
        this.Enable = true;
    }

    /// <summary>
    /// Validates the edited or added app
    /// </summary>
    private void ValidateAndAdd()
    {
        if (this.selectedApplication != null && !string.IsNullOrWhiteSpace(this.selectedApplication.ExePathProp))
        {
            // Because && short-circuits, the Yes/No prompt appears only when no listed app has
            // this path. The app is added only when the user answers Yes and CanAddApplication
            // holds.
            if (!AllowedApplication.Any(e => e.ExePath.Equals(this.selectedApplication.ExePathProp, StringComparison.InvariantCultureIgnoreCase)) && MessageBox.Show(string.Format((Resources.ApplicationSettingsAddDuplicateApp), selectedApplication.ExePath), Resources.SureLockTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (this.selectedApplication != null && !string.IsNullOrWhiteSpace(this.selectedApplication.ExePath))
                {
                    if (CanAddApplication)
                    {
                        AllowedApplication.Add(this.selectedApplication);
                        this.selectedApplication.Click += this.HandleClick;
                        // Cleared after adding so that a later ValidateAndAdd cannot add the same
                        // instance twice.
                        this.selectedApplication = null;
                    }
                    else
                    {
                        this.ShowActivationResult(false);
                    }
                }
            }
        }
    }

    #region UpdateApplication
    /// <summary>
    /// Updates application
    /// </summary>
    private void UpdateApplication()
    {
        if (this.editModel != null)
        {
            // The app being replaced is the first selected one. EditClicked opens the editor only
            // with exactly one selected app, and this step relies on that selection still being in
            // place when the window closes.
            var application = this.AllowedApplication.Where(e => e.AppSelectedProp).FirstOrDefault();

            if (application != null)
            {
                // The duplicate check skips the entry being edited, so keeping its own path is
                // allowed. This comparison is case-sensitive and ordinal.
                if (this.AllowedApplication.Any(e => e.ExePath.Equals(this.editModel.ExePath) && !(e == application)))
                {
                    MessageBox.Show(Resources.AppExistsMessage, Resources.SureLockTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    // When the path is rejected, the entry is deselected and the list is left
                    // unchanged.
                    application.AppSelectedProp = false;
                    return;
                }

                // The edited copy goes back in at the same index rather than being appended. This
                // keeps keyboard shortcuts, which refer to apps by index, pointing to the same
                // entry.
                int index = this.AllowedApplication.IndexOf(application);
                this.AllowedApplication.RemoveAt(index);
                this.AllowedApplication.Insert(index, this.editModel);
                this.editModel.Click += this.HandleClick;
            }
        }
        else
        {
            this.Enable = true;
        }
    }
    #endregion
}
#endregion
