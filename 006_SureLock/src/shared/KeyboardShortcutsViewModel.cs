/*
 * Backs a screen that lists the keyboard shortcuts held in the root model and lets the user add,
 * edit and remove them. The constructor first replaces the main menu's title text. It then
 * subscribes to each shortcut's Click event, drops shortcuts whose application has no allowed app,
 * and keeps only two shortcuts when the device is unlicensed. Add and Edit open a
 * ShortcutEditorWindow and disable the view until dialog_Closed stores the result and saves the
 * model. Checkbox state and the select-all flag are kept in step by SelectionCount and
 * ToggleSelection. DoneFunction unsubscribes, saves, restores the title and raises Finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Utility;
using Utility.Common;
using SureLockWin8.Model;
using System.Windows.Input;
using Views;

public sealed class KeyboardShortcutsViewModel : ViewModelBase, IViewModel
{
    public event EventHandler<EventArgs> Finished;
    string originalTitleBarValue;
    MainMenuViewModel view;

    private RelayCommand _okFunction;
    /// <summary>
    /// Each command is created on first read and the same instance is returned afterwards.
    /// </summary>
    public ICommand Done { get { return _okFunction ?? (_okFunction = new RelayCommand(DoneFunction)); } }

    private RelayCommand _add;
    public ICommand Add { get { return _add ?? (_add = new RelayCommand((e) => AddKeyboardShortcut())); } }

    private RelayCommand _edit;
    public ICommand Edit { get { return _edit ?? (_edit = new RelayCommand((e) => EditKeyboardShortcut())); } }

    /// <summary>
    /// Stays false while a shortcut dialog or the inline message box is open; dialog_Closed and
    /// _msgBoxVM_Done set it back to true.
    /// </summary>
    private bool _enableView = true;

    public bool EnableView
    {
        get { return _enableView; }
        set { _enableView = value; OnPropertyChanged("EnableView"); }
    }

    /// <summary>
    /// True only when at least one shortcut exists. EditFunction raises its change notification,
    /// because adding or removing items does not.
    /// </summary>
    public bool CanSelect
    {
        get
        {
            return KeyboardShortcuts != null && KeyboardShortcuts.Count > 0;
        }
    }

    private RelayCommand _removeFunction;
    public ICommand Remove { get { return _removeFunction ?? (_removeFunction = new RelayCommand((e) => RemoveKeyboardShortcut())); } }

    private RelayCommand _selectallFunction;
    public ICommand SelectAll_Click { get { return _selectallFunction ?? (_selectallFunction = new RelayCommand((e) => SelectAllFunction())); } }

    private KeyboardShortcutModel selectedItem;
    public KeyboardShortcutModel SelectedItem
    {
        get
        {
            return selectedItem;
        }
        set
        {
            // Each assignment of a non-null item flips that item's checkbox and then recomputes
            // SelectAll; assigning null only clears the selection.
            if (value != null)
            {
                value.KeySelectedProp = !value.KeySelectedProp; SelectionCount();
            }
            selectedItem = value;
            OnPropertyChanged("SelectedItem");
        }
    }

    /// <summary>
    /// Reads and writes go straight to the root model's collection, so changes made here are what
    /// SaveModelToFile persists.
    /// </summary>
    public ObservableCollection<KeyboardShortcutModel> KeyboardShortcuts
    {
        get { return rootModel.keyboardFiltering.Shortcuts.KeyboardShortcuts; }
        set { rootModel.keyboardFiltering.Shortcuts.KeyboardShortcuts = value; OnPropertyChanged("KeyboardShortcuts"); }
    }

    #region MessageBoxVM
    MessageBoxViewModel _messageBoxViewModel;

    public MessageBoxViewModel messageBoxViewModel
    {
        get { return _messageBoxViewModel; }
        set { _messageBoxViewModel = value; OnPropertyChanged("messageBoxViewModel"); }
    }

    Visibility messageBoxVisible = Visibility.Hidden;

    public Visibility MessageBoxVisible
    {
        get { return messageBoxVisible; }
        set { messageBoxVisible = value; OnPropertyChanged("MessageBoxVisible"); }
    }
    #endregion

    public bool SelectAll
    {
        get { return selectAllValue; }
        set { selectAllValue = value; OnPropertyChanged("SelectAll"); }
    }

    public bool selectAllValue = false;

    /// <summary>
    /// Starts at 10 and adds 30 for small taskbar icons or 50 for large ones. For example, an
    /// enabled taskbar with small icons gives 40, and a disabled taskbar gives 10.
    /// </summary>
    public double RowHeight
    {
        get
        {
            double height = 10;
            if (rootModel.ssModel.EnableTaskbar)
            {
                if (rootModel.ssModel.UseSmallIcons)
                    height += 30;
                else
                    height += 50;
            }
            return height;
        }
    }

    /// <summary>
    /// Holds the shortcuts beyond the first two that CheckForLicense takes off the list on an
    /// unlicensed device. RemoveKeyboardShortcut brings them back one per call.
    /// </summary>
    public ObservableCollection<KeyboardShortcutModel> hiddenShortcuts = new ObservableCollection<KeyboardShortcutModel>();

    #region Constructor
    /// <summary>
    /// RegisterToggleEvent runs before CheckForLicense, so shortcuts later moved into
    /// hiddenShortcuts still carry the Click handler.
    /// </summary>
    public KeyboardShortcutsViewModel(RootModel model, MainMenuViewModel e)
    {
        if (e != null)
        {
            view = e;
            // The previous title is saved so that DoneFunction can put it back.
            originalTitleBarValue = e.TitleText;
            e.TitleText = Resources.KeyboardShortcut_Title;
        }
        this.rootModel = model;
        RegisterToggleEvent();
        CheckForLicense();

        //Show the labels of the allowed apps for the shortcuts
        GetAppFriendlyNames();
    }

    void GetAppFriendlyNames()
    {
        for (int i = 0; i < KeyboardShortcuts.Count; i++)
        {
            KeyboardShortcutModel keyboardModel = KeyboardShortcuts[i];
            // Application is used as an index into allowedapps. ElementAtOrDefault returns null
            // for an index out of range, and in that case the label is left unchanged.
            ApplicationSettingsModel appModel = rootModel.allowedAppsModel.allowedapps.ElementAtOrDefault(keyboardModel.Application);
            if (appModel != null)
                keyboardModel.ApplicationProp = appModel.Label;
        }
    }

    #endregion

    #region Common Methods

    //Register to ToggleSelection Checkbox event
    private void RegisterToggleEvent()
    {
        foreach (var keyboardShortcut in KeyboardShortcuts)
        {
            keyboardShortcut.Click += new EventHandler(ToggleCheckBox);
        }
    }

    //Unregister ToggleSelection Checkbox event
    private void UnregisterToggleEvent()
    {
        foreach (var keyboardShortcut in KeyboardShortcuts)
        {
            keyboardShortcut.KeySelectedProp = false;
            keyboardShortcut.Click -= ToggleCheckBox;
        }
    }

    //Invoked when a KeyboardShortcutModel's checkbox is clicked
    private void ToggleCheckBox(object sender, EventArgs e)
    {
        SelectionCount();
    }
    #endregion

    #region Add
    //Invoked on Add action
    private void AddKeyboardShortcut()
    {
        if (rootModel.allowedAppsModel.allowedapps.Count == 0)
        {
            MessageBox.Show(Resources.KeyboardShortcut_Error_appNotFound, Resources.KeyboardShortcut_Error_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }
        // An unlicensed device may add a shortcut only while fewer than two exist. With one
        // shortcut the editor opens; with two, the inline message box appears instead.
        if (rootModel.isLicensed || rootModel.keyboardFiltering.Shortcuts.KeyboardShortcuts.Count < 2)
        {
            KeyboardShortcutEditViewModel _keyboardDialogVM = new KeyboardShortcutEditViewModel(rootModel, true);

            var dialog = new ShortcutEditorWindow();
            dialog.Closed += new EventHandler(dialog_Closed);
            dialog.DataContext = _keyboardDialogVM;
            // Show does not block, so disabling the view is what keeps the list from being used
            // while the editor is open.
            dialog.Show();
            this.EnableView = false;
        }
        else
        {
            // This message box is an inline view model made visible through MessageBoxVisible. Its
            // Done event hides it and re-enables the view.
            MessageBoxViewModel _msgBoxVM = new MessageBoxViewModel();
            _msgBoxVM.Done += new EventHandler<EventArgs>(_msgBoxVM_Done);
            _msgBoxVM.Title = Resources.KeyboardShortcut_BasicMessageBoxTitle;
            _msgBoxVM.Message = Resources.KeyboardShortcut_UnableToAddAnyMore;
            messageBoxViewModel = _msgBoxVM;
            MessageBoxVisible = Visibility.Visible;
            EnableView = false;
        }
    }
    #endregion

    #region Edit
    //Invoked on double click of KeyboardShortcut control
    private void EditKeyboardShortcut()
    {
        string message = string.Empty;
        if (KeyboardShortcuts.Count == 0)
        {
            message = Resources.KeyboardShortcut_Error_NoItems;
        }
        else
        {
            // Editing needs exactly one checked shortcut. Zero or several checked items set an
            // error message, which is shown at the end.
            List<KeyboardShortcutModel> selectedItems = KeyboardShortcuts.Where(e => e.KeySelectedProp == true).ToList();
            if (selectedItems.Count == 0)
            {
                message = Resources.KeyboardShortcut_Error_NoItemsSelected;
            }
            else if (selectedItems.Count == 1)
            {
                EnableView = false;
                var keyboardShortcut = selectedItems.First();
                KeyboardShortcutEditViewModel _keyboardDialogVM = new KeyboardShortcutEditViewModel(rootModel, keyboardShortcut);
                var dialog = new ShortcutEditorWindow();
                dialog.Closed += new EventHandler(dialog_Closed);
                dialog.DataContext = _keyboardDialogVM;
                dialog.Show();
            }
            else
            {
                message = Resources.KeyboardShortcut_Error_MultipleItems;
            }
        }
        if (!string.IsNullOrWhiteSpace(message)) MessageBox.Show(message, Resources.KeyboardShortcut_Error_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
    }

    //Invoked on closing of the message box.
    private void _msgBoxVM_Done(object sender, EventArgs e)
    {
        MessageBoxVisible = Visibility.Hidden;
        EnableView = true;
    }

    //Invoked on closing of Keyboard shortcut dialog box.
    private void dialog_Closed(object sender, EventArgs e)
    {
        // The sender is cast back to the window, and its DataContext is read as the edit view
        // model that was assigned when the dialog opened.
        KeyboardShortcutEditViewModel dialog = (KeyboardShortcutEditViewModel)((ShortcutEditorWindow)sender).DataContext;
        KeyboardShortcutModel keyboardShortCut = dialog.GetKeyboardShortcut();
        // A null result leaves the list unchanged and skips the save, but the view is still
        // re-enabled.
        if (keyboardShortCut != null)
        {
            if (dialog.IsNewShortcut)
            {
                // New shortcuts get the Click handler so their checkbox updates SelectAll. Edited
                // shortcuts are already in the list and already subscribed.
                keyboardShortCut.Click += new EventHandler(ToggleCheckBox);
                KeyboardShortcuts.Add(keyboardShortCut);
            }
            // EditFunction unchecks every shortcut before the model is written to file.
            EditFunction();
            AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        }
        EnableView = true;
    }
    #endregion

    #region Remove

    //Invoked on removal of KeyboardShortcut control
    public void RemoveKeyboardShortcut()
    {
        if (KeyboardShortcuts.Count == 0)
        {
            MessageBox.Show(Resources.KeyboardShortcut_Error_NoItems, Resources.KeyboardShortcut_Error_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }

        int SelectedItemsCount = KeyboardShortcuts.Where(e => e.KeySelectedProp == true).Count();

        if (SelectedItemsCount == 0)
        {
            MessageBox.Show(Resources.KeyboardShortcut_Error_NoItemsSelected, Resources.KeyboardShortcut_Error_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }
        string message = SelectedItemsCount == 1 ? Resources.KeyboardShortcut_Message_RemoveConfirm_SingleShortcut : Resources.KeyboardShortcut_Message_RemoveConfirm_MultipleShortcut;
        if (MessageBox.Show(message, Resources.KeyboardShortcut_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
        {
            // SelectAll is true only when every item is checked, so Clear removes the same set the
            // loop would.
            if (SelectAll) KeyboardShortcuts.Clear();
            else
            {
                // ToList takes a snapshot first, so removing from the collection does not disturb
                // the sequence being enumerated.
                var selectedItems = KeyboardShortcuts.Where(e => e.KeySelectedProp == true).ToList();
                foreach (var item in selectedItems)
                {
                    int index = KeyboardShortcuts.IndexOf(item);
                    KeyboardShortcuts.RemoveAt(index);
                }
            }
        }

        // This check runs whether or not the removal was confirmed. It brings back at most one
        // hidden shortcut per call. For example, unlicensed with 2 shown and 3 hidden, removing
        // one leaves 1, and hiddenShortcuts[0] is then added back to make 2.
        if (!rootModel.isLicensed && KeyboardShortcuts.Count < 2)
        {
            if (hiddenShortcuts.Count > 0)
            {
                KeyboardShortcuts.Add(hiddenShortcuts[0]);
                hiddenShortcuts.RemoveAt(0);
            }
        }
        EditFunction();
    }
    #endregion

    #region MessageBox Methods

    //Removes shortcuts of missing apps and hides the extra shortcuts of an unlicensed device.
    private void CheckForLicense()
    {
        // The ToList copy is what allows Remove on the live collection inside ForEach.
        KeyboardShortcuts.ToList().ForEach(e =>
        {
            if (rootModel.allowedAppsModel.allowedapps.ElementAtOrDefault(e.Application) == null)
                KeyboardShortcuts.Remove(e);
        });

        // For example, an unlicensed device with 5 shortcuts copies the items at indexes 2, 3 and
        // 4 into hiddenShortcuts in order. It then removes the last item until exactly 2 remain.
        if (!rootModel.isLicensed && KeyboardShortcuts.Count > 2)
        {
            for (int i = 2; i < KeyboardShortcuts.Count; i++)
                hiddenShortcuts.Add(KeyboardShortcuts[i]);
            while (KeyboardShortcuts.Count != 2)
            {
                KeyboardShortcuts.RemoveAt(KeyboardShortcuts.Count - 1);
            }
        }
    }

    //Invoked after Add, Edit or Remove
    private void EditFunction()
    { 
        OnPropertyChanged("CanSelect");
        // SelectAll is cleared first and that false value is then pushed to every checkbox, so no
        // shortcut stays checked after a change.
        SelectAll = false;
        ToggleSelection(SelectAll); 
    }

    //Updates the select all state from the selected shortcuts.
    private void SelectionCount()
    {
       // For example, 3 shortcuts with all 3 checked gives true. An empty list also gives true,
       // because 0 equals 0.
       bool state = KeyboardShortcuts.Where(e => e.KeySelectedProp == true).Count() == KeyboardShortcuts.Count;
       SelectAll = state;
    }
    #endregion

    #region select all


    //Toggle select all checkboxes.
    private void ToggleSelection(bool isSelected)
    {

        foreach (var keyboardShortcut in KeyboardShortcuts)
        {

            keyboardShortcut.KeySelectedProp = isSelected;

        }
    }

    /// <summary>
    /// Copies the current SelectAll value onto every shortcut's checkbox.
    /// </summary>
    private void SelectAllFunction()
    {
        ToggleSelection(SelectAll);
    }
    #endregion

    private void DoneFunction(object e)
    {
        // Unregistering also unchecks every shortcut before the model is saved.
        UnregisterToggleEvent();
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        if (view != null) view.TitleText = originalTitleBarValue;
        if (Finished != null)
        {
            // Finished is raised with null event arguments, so handlers must not rely on them.
            Finished(this, null);
        }
    }
}
