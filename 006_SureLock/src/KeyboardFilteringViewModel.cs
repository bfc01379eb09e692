/*
 * Manages the list of keyboard shortcut combinations kept on the root model, which a settings view
 * edits through commands and check boxes. For an unlicensed model it keeps only the first two
 * combinations visible and parks the rest in HiddenCombinations until DoneClicked puts them back
 * before saving. Combinations of the WindowsHook type are turned into KeyFilters structs. Add and
 * Edit each open a separate window and disable this view until that window closes; its Closed
 * handler then merges the result, clears the check boxes and saves. Each row's Click event keeps
 * the header SelectAll check box in step with the rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Utility.Common;
using Utility.Enum;
using SureLockWin8.Model;
using Views;

public sealed class KeyboardFilteringViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// Filled only by BuildFilterStructs, which the constructors reach through
    /// RebuildFilterStructs.
    /// </summary>
    public List<Utility.Common.Win32.KeyboardFilterStruct> KeyFilters = new List<Utility.Common.Win32.KeyboardFilterStruct>();

    /// <summary>
    /// Holds the combinations after the second that TrimToLicenseLimit removed from the visible
    /// list, in their original order.
    /// </summary>
    public ObservableCollection<KeyboardFilteringModel> HiddenCombinations = new ObservableCollection<KeyboardFilteringModel>();

    public event EventHandler<EventArgs> Completed;
    /// <summary>
    /// Holds the menu title from before this dialog opened, so DoneClicked can put it back.
    /// </summary>
    private string dialogTitle;
    private MainMenuViewModel _mainMenu;
    /// <summary>
    /// Backing field of SelectAll; it is public, so writing it directly raises no change
    /// notification for the header check box.
    /// </summary>
    public bool SelectAllFlag = false;
    RelayCommand doneCommand;
    RelayCommand selectAllCommand;
    RelayCommand addCommand;
    RelayCommand editCommand;
    RelayCommand removeCommand;
    RelayCommand checkedCommand;
    KeyboardFilteringModel selectedKeys;
    private bool _enableView = true;

    /// <summary>
    /// Changes the menu title, trims and builds the filters, then subscribes each visible row's
    /// Click so that ticking a row recomputes SelectAll.
    /// </summary>
    public KeyboardFilteringViewModel(RootModel model, MainMenuViewModel mainMenu)
    {
        if (mainMenu != null)
        {
            this._mainMenu = mainMenu;
            //update dialog box title
            dialogTitle = mainMenu.TitleText;
            mainMenu.TitleText = "Keyboard Filtering";
        }
        //add reference of rootmodel
        rootModel = model;

        // Runs before the subscription loop, so combinations that the license trim moved into
        // HiddenCombinations get no Click handler.
        RebuildFilterStructs();
        foreach (KeyboardFilteringModel keyCombination in KeyCombinations)
        {
            keyCombination.Click += OnClick;
        }
    }

    /// <summary>
    /// Unlike the other constructor, this one leaves the menu title alone and subscribes no Click
    /// handlers.
    /// </summary>
    public KeyboardFilteringViewModel(RootModel model)
    {
        //add reference of rootmodel
        rootModel = model;

        RebuildFilterStructs();
    }

    public bool EnableView
    {
        get
        {
            return _enableView;
        }
        set
        {
            _enableView = value;

            OnPropertyChanged("EnableView");
        }
    }

    /// <summary>
    /// With no taskbar the height is 10; with small icons it is 10 + 30 = 40, and with large icons
    /// 10 + 50 = 60.
    /// </summary>
    public double RowHeight
    {
        get
        {
            double rowHeight = 10;
            if (rootModel.ssModel.EnableTaskbar)
            {
                if (rootModel.ssModel.UseSmallIcons)
                {
                    rowHeight = rowHeight + 30;
                }
                else
                {
                    rowHeight = rowHeight + 50;
                }
            }
            return rowHeight;
        }
    }


    public bool SelectAll
    {
        get
        {
            return SelectAllFlag;
        }

        set
        {
            SelectAllFlag = value;
            /** To notify the UI to update the [checked] value of the header column **/
            OnPropertyChanged("SelectAll");
        }
    }

    private void updateIsAllCheckboxSelected()
    {
        // An empty list gives 0 == 0, so SelectAll becomes true when there are no rows.
        SelectAll = KeyCombinations.Where(e => e.KeySelectedProp).Count() == KeyCombinations.Count;
    }

    public ObservableCollection<KeyboardFilteringModel> KeyCombinations
    {
        get
        {
            // Reads and writes go straight to the root model, so every add, edit or remove here
            // changes the data that is later saved.
            return rootModel.keyboardFiltering.keyboardCombinations;
        }

        set
        {
            rootModel.keyboardFiltering.keyboardCombinations = value;
            /** To notify the UI that the value of the KeyCombinationList has been set **/
            OnPropertyChanged("KeyCombinations");
        }
    }

    public ICommand Done
    {
        get
        {
            if (doneCommand == null)
            {
                doneCommand = new RelayCommand((e) => DoneClicked());
            }
            return doneCommand;
        }
    }

    public ICommand SelectAll_Click
    {
        get
        {
            if (selectAllCommand == null)
            {
                selectAllCommand = new RelayCommand((e) => SelectAll_ClickCustom());
            }
            return selectAllCommand;
        }
    }

    /// <summary>
    /// Copies the header check box's current SelectAll value onto every row.
    /// </summary>
    private void SelectAll_ClickCustom()
    {
        FireSelectAllClickEvent(SelectAll);
    }

    private void FireSelectAllClickEvent(bool isChecked)
    {
        foreach (var data in KeyCombinations)
        {
            data.KeySelectedProp = isChecked;
        }
    }

    /// <summary>
    /// Order matters: rows are unticked and unsubscribed first, and hidden combinations are
    /// appended back before saving, so the saved file holds the full list. Completed is raised
    /// last, with null event args.
    /// </summary>
    private void DoneClicked()
    {
        OnClickFunction();
        RestoreHiddenCombinations();
        /* Save settings */
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        if (_mainMenu != null)
        {
            _mainMenu.TitleText = dialogTitle;
        }
        /** Notify that keyboard filtering is finished **/
        if (Completed != null)
        {
            Completed(this, null);
        }
    }

    /// <summary>
    /// To rebuild the keyboard filter structures from the key combinations
    /// </summary>
    public void RebuildFilterStructs()
    {
        // An empty list leaves KeyFilters untouched rather than clearing it.
        if (KeyCombinations.Count != 0)
        {
            KeyFilters.Clear();
            TrimToLicenseLimit();
            // Uses the count after trimming, so an unlicensed model builds structs from at most
            // the first two combinations.
            BuildFilterStructs(KeyCombinations.Count);
        }
    }

    /// <summary>
    /// To set limit on number of keyboard combinations for unlicensed version
    /// </summary>
    public void TrimToLicenseLimit()
    {
        /* Keep only 2 combinations to be added for unlicensed user */
        if (rootModel.isLicensed == false && KeyCombinations.Count > 2)
        {
            // Example with five combinations: indexes 2, 3 and 4 are copied to HiddenCombinations
            // in that order.
            for (int i = 2; i < KeyCombinations.Count; i++)
            {
                HiddenCombinations.Add(KeyCombinations[i]);
            }
            //Remove combination from KeyCombinations
            int removeIndex = KeyCombinations.Count - 1;
            // Removes from the end, so removeIndex goes 4, 3, 2 and always points at the last item
            // until only two remain.
            while (KeyCombinations.Count != 2)
            {
                KeyCombinations.RemoveAt(removeIndex);
                removeIndex--;
            }
        }
    }

    /// <summary>
    /// To trigger when a column is checked
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnClick(object sender, EventArgs e)
    {
        updateIsAllCheckboxSelected();
    }

    /// <summary>
    /// Reset all the ticked columns and unsubscribe column to OnClick event
    /// </summary>
    private void OnClickFunction()
    {
        // Unsubscribing here matches the Click subscriptions made in the constructor and when a
        // combination is added or edited.
        foreach (var data in KeyCombinations)
        {
            data.KeySelectedProp = false;
            data.Click -= OnClick;
        }
    }

    /// <summary>
    /// To get back removed combination(s) for unlicensed version
    /// </summary>
    public void RestoreHiddenCombinations()
    {
        // Hidden items are appended after the visible ones, so combinations added during the
        // session end up before them in the restored list.
        if (rootModel.isLicensed == false && HiddenCombinations.Count != 0)
        {
            for (int i = 0; i < HiddenCombinations.Count; i++)
            {
                KeyCombinations.Add(HiddenCombinations[i]);
            }
            HiddenCombinations.Clear();
        }
    }

    /// <summary>
    /// To create KeyboradFilterStruct list
    /// </summary>
    /// <param name="numOfKeys"> Number of combinations to be created overall </param>
    public void BuildFilterStructs(int numOfKeys)
    {
        // numOfKeys must not exceed KeyCombinations.Count, or indexing throws. Rows of any other
        // type are skipped, so KeyFilters can end up shorter than numOfKeys.
        for (int i = 0; i < numOfKeys; i++)
        {
            if (KeyCombinations[i].Type == KeyboardType.WindowsHook)
            {
                Utility.Common.Win32.KeyboardFilterStruct keyStruct = new Utility.Common.Win32.KeyboardFilterStruct();
                // Each modifier flag becomes 1 or 0 as a ushort; for example, Ctrl+Shift gives
                // ctrlKey = 1, shiftKey = 1, altKey = 0 and windowsKey = 0.
                keyStruct.altKey = (ushort)(KeyCombinations[i].Alt ? 1 : 0);
                keyStruct.ctrlKey = (ushort)(KeyCombinations[i].Ctrl ? 1 : 0);
                keyStruct.shiftKey = (ushort)(KeyCombinations[i].Shift ? 1 : 0);
                keyStruct.windowsKey = (ushort)(KeyCombinations[i].Win ? 1 : 0);
                keyStruct.scanCode = KeyCombinations[i].scanCode;
                KeyFilters.Add(keyStruct);
            }
        }
    }

    public ICommand Add
    {
        get
        {
            if (addCommand == null)
            {
                addCommand = new RelayCommand((e) => AddCombination());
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
                editCommand = new RelayCommand((e) => EditCombination());
            }
            return editCommand;
        }
    }

    public ICommand Remove
    {
        get
        {
            if (removeCommand == null)
            {
                removeCommand = new RelayCommand((e) => RemoveSelected());
            }
            return removeCommand;
        }
    }

    public ICommand Checked
    {
        get
        {
            if (checkedCommand == null)
            {
                // This command only shows an informational message and changes no state.
                checkedCommand = new RelayCommand((e) => WindowsKeyClickFunction());
            }
            return checkedCommand;
        }
    }

    private void WindowsKeyClickFunction()
    {
        MessageBox.Show("Due to restrictions by Microsoft, cannot block pressing Windows Key while in Guided Access Mode.");
    }

    /// <summary>
    /// To open Create Shortcut Key Combination page
    /// </summary>
    public void AddCombination()
    {
        // An unlicensed model may add a combination only while fewer than two are visible.
        if (rootModel.isLicensed || (rootModel.keyboardFiltering.keyboardCombinations.Count < 2))
        {
            KeyboardFilterViewModel2 keyFilterList = new KeyboardFilterViewModel2(rootModel);
            KeyboardAddWindow createView = new KeyboardAddWindow();
            createView.Closed += Create_Closed;
            createView.DataContext = keyFilterList;
            // The window is opened with Show, not as a modal dialog, so this view is disabled here
            // and re-enabled in Create_Closed.
            EnableView = false;
            createView.Show();
        }
        else
        {
            MessageBox.Show("Available in licensed version." + Environment.NewLine + "Contact selriRen to avail the full version.", "Licensed Feature", MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }

    /// <summary>
    /// Create close event handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Create_Closed(object sender, EventArgs e)
    {
        // The sender is cast to the add window and its data context to KeyboardFilterViewModel2; a
        // null model means nothing is added, but the save still happens.
        KeyboardFilteringModel keyFiltering = ((KeyboardFilterViewModel2)((KeyboardAddWindow)sender).DataContext).GetFilterModel();
        if (keyFiltering != null)
        {
            keyFiltering.Click += OnClick;
            KeyCombinations.Add(keyFiltering);
            // Refreshes the list binding and clears every tick, including any the user set before
            // adding.
            RemoveIndexItemFocus();
        }
        EnableView = true;
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        //hide the touch keyboard
        WindowManager.HideTouchKeyboard();
    }

    /// <summary>
    /// To open Create Shortcut Key Combination view with data
    /// </summary>
    public void EditCombination()
    {
        if (KeyCombinations.Count > 0)
        {
            // Editing needs exactly one ticked row; zero rows or several rows each get their own
            // message.
            var selectedRow = KeyCombinations.Where(e => e.KeySelectedProp == true).ToList();
            if (selectedRow.Count == 0)
            {
                MessageBox.Show("Please select an item to edit", "Edit Shortcut Key Combination", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else if (selectedRow.Count == 1)
            {
                // The row's index is passed to the edit view model so it can report which position
                // it came from.
                int editIndexRow = KeyCombinations.IndexOf(selectedRow[0]);
                KeyboardEditWindow createView = new KeyboardEditWindow();
                createView.Closed += Create_OptionEditedClosed;
                KeyboardFilteringModel keyCombinationModel = KeyCombinations[editIndexRow];
                KeyboardFilterViewModel keyFilterList = new KeyboardFilterViewModel(rootModel, keyCombinationModel, editIndexRow);
                createView.DataContext = keyFilterList;
                EnableView = false;
                createView.Show();
            }
            else
            {
                MessageBox.Show("Please select only one shortcut to edit at a time.", "Edit Shortcut Key Combination", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        else
        {
            MessageBox.Show("There is no Key Combinations to Edit", "Edit Shortcut Key Combination", MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }

    /// <summary>
    /// To edit selected key combination
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Create_OptionEditedClosed(object sender, EventArgs e)
    {
        // Finds the edited row again through its tick, which stays set while the edit window is
        // open because this view is disabled.
        var selectedRow = KeyCombinations.Where(k => k.KeySelectedProp == true).ToList();
        int selectedindex = KeyCombinations.IndexOf(selectedRow[0]);
        EnableView = true;
        KeyboardFilterViewModel keyList = (KeyboardFilterViewModel)((KeyboardEditWindow)sender).DataContext;
        KeyboardFilteringModel keyFiltering = keyList.GetKeyboardFilterModel();
        // Falls back to the index the edit view model reports when the ticked row is no longer
        // found in the list.
        if (selectedindex == -1)
        {
            selectedindex = keyFiltering.index;
        }
        if (keyFiltering != null && selectedindex != -1)
        {
            keyFiltering.isCustomCode = keyList.customKeyCodeRadioButton;
            keyFiltering.Click += OnClick;
            // Inserting and then removing the next item replaces the row in place: for index 1,
            // the new model goes to 1, the old one shifts to 2 and is removed.
            KeyCombinations.Insert(selectedindex, keyFiltering);
            KeyCombinations.RemoveAt(selectedindex + 1);
        }

        EnableView = true;
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        //hide the touch keyboard
        WindowManager.HideTouchKeyboard();
    }

    /// <summary>
    /// To delete specified key combination(s)
    /// </summary>
    public void RemoveSelected()
    {
        if (KeyCombinations.Count == 0)
        {
            MessageBox.Show("There is no Key Combinations to Delete", "Edit Shortcut Key Combination", MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }
        // Counts ticked rows so the confirmation text can be singular or plural.
        int deleteCount = KeyCombinations.Where(e => e.KeySelectedProp == true).Count();
        if (deleteCount == 0)
        {
            MessageBox.Show("Please select atleast one Key Combination to delete", "Edit Shortcut Key Combination", MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }
        var result = MessageBox.Show((deleteCount == 1) ? "Are you sure to remove selected Key combination?" : "Are you sure to remove selected Key combinations?", "Remove Key Combination", MessageBoxButton.YesNo, MessageBoxImage.Warning);

        if (result == MessageBoxResult.Yes)
        {
            // When the header check box is set, every row is ticked, so the whole list is cleared
            // in one step.
            if (SelectAll)
            {
                KeyCombinations.Clear();
            }
            else
            {
                // ToList takes a snapshot, because removing items while enumerating the live query
                // over the same collection would throw.
                foreach (var data in KeyCombinations.Where(e => e.KeySelectedProp == true).ToList())
                {
                    int removeIndex = KeyCombinations.IndexOf(data);
                    KeyCombinations.RemoveAt(removeIndex);
                }
            }
        }
        // Runs whether or not the user confirmed, and moves back only one hidden combination per
        // call.
        if (rootModel.isLicensed == false && KeyCombinations.Count < 2 && HiddenCombinations.Count != 0)
        {
            KeyCombinations.Add(HiddenCombinations[0]);
            HiddenCombinations.RemoveAt(0);
        }
        RemoveIndexItemFocus();
    }

    /// <summary>
    /// Refresh the list and clear all selections
    /// </summary>
    private void RemoveIndexItemFocus()
    {
        // Raises a change notification for the list, then unticks the header and every row.
        OnPropertyChanged("KeyCombinations");
        SelectAll = false;
        FireSelectAllClickEvent(SelectAll);
    }

    /// <summary>
    /// True only when the list exists and has at least one combination.
    /// </summary>
    public bool CanSelect
    {
        get
        {
            if ((KeyCombinations != null) && (KeyCombinations.Count > 0))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public KeyboardFilteringModel SelectedItem
    {
        get
        {
            return selectedKeys;
        }

        set
        {
            // Assigning a non-null row flips its tick instead of setting it, and then recomputes
            // the header check box.
            if (value != null)
            {
                value.KeySelectedProp = !value.KeySelectedProp;
                updateIsAllCheckboxSelected();
            }
            selectedKeys = value;
            OnPropertyChanged("SelectedItem");
        }
    }
}
