/*
 * Backs an editable list of screensaver media items that lives in the shared RootModel, and lets
 * the user tick items with checkboxes, add, edit or remove them, or close the list. Add and Edit
 * open a non-modal ConfigureMediaView, disable the parent through ParentEnable and show the
 * on-screen keyboard; the dialog reports back through its AddItem or EditItem event, and its
 * RequestClose undoes the disabling. Every item's Click event runs CheckSelectAll, so SelectAll
 * follows whether all items are ticked. After each add, edit or remove, RefreshSelectAll clears
 * every tick. ScreensaverMediaList reads and writes the collection held in baseModel, so every
 * change here modifies that settings object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Utility.Common;
using SureLockWin8.ViewModel;
using SureLockWin8.Interfaces;
using SureLockWin8.Model;
using Utility.Model;
using Utility.Logger;
using SureLockWin8.View;
using SureLockWin8.Common;

namespace SureLockWin8.ViewModel
{
    public class ScreensaverMediaViewModel : ViewModelBase, IClosable
    {
        /// <summary>
        /// Dialog view model from the most recent Add, kept so ViewModel_AddItem can unsubscribe
        /// from it; EditSelectedItem uses a local variable of the same name and never sets this
        /// field.
        /// </summary>
        private ConfigureMediaViewModel viewModel;

        #region Fields

        private ICommand add;
        private ICommand edit;
        private ICommand remove;
        private ICommand done;

        private bool _selectAll;

        private ScreensaverMediaModel selectedMedia;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// baseModel must be assigned first because ScreensaverMediaList reads through it. Items
        /// already in the list get their Click handler here; items added later are subscribed in
        /// ViewModel_AddItem and ViewModel_EditItem.
        /// </summary>
        public ScreensaverMediaViewModel(RootModel rm)
        {
            baseModel = rm;

            if (ScreensaverMediaList != null)
            {
                foreach (ScreensaverMediaModel item in ScreensaverMediaList)
                {
                    item.Click += CheckBox_Click;
                }
            }
        }

        #endregion // Constructors

        #region Presentation Properties

        #region Add

        /// <summary>
        /// Returns the command that, when invoked, opens
        /// the dialog to add a new media item.
        /// </summary>
        public ICommand Add
        {
            get
            {
                if (add == null)
                {
                    // Created once on first read and reused after that, which is the same pattern
                    // used by Edit, Remove, Done and SelectAll_Click.
                    add = new RelayCommand(param => this.OnAddClick());
                }

                return add;
            }
        }

        private void OnAddClick()
        {
            try
            {
                ConfigureMediaView view = new ConfigureMediaView();
                // false and null put the dialog in add mode; EditSelectedItem passes true and the
                // item being edited.
                viewModel = new ConfigureMediaViewModel(baseModel, false, null);
                viewModel.AddItem += ViewModel_AddItem;
                view.DataContext = viewModel;
                viewModel.RequestClose += ViewModel_RequestClose;
                // The keyboard and the disabled parent are undone in ViewModel_RequestClose. Show
                // is non-modal, so this method returns while the dialog is still open.
                Taskbar.LaunchKeyboard(baseModel);
                ParentEnable = false;
                view.Show();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        void ViewModel_RequestClose(object sender, EventArgs e)
        {
            ParentEnable = true;
            Taskbar.HideKeyboard();
        }

        private void ViewModel_AddItem(ScreensaverMediaModel model)
        {
            // A duplicate is a MediaPath equal under == to an existing item's path; a duplicate is
            // not added and its Click handler is not subscribed.
            if (ScreensaverMediaList.Where(x => x.MediaPath == model.MediaPath).FirstOrDefault() == null)
            {
                model.Click += CheckBox_Click;
                ScreensaverMediaList.Add(model);
            }
            else
            {
                MessageBox.Show("File already exists.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Unsubscribing after the first reported item means any later AddItem from the same
            // dialog is no longer handled here.
            if (viewModel != null)
            {
                viewModel.AddItem -= ViewModel_AddItem;
            }
            // Runs after both outcomes, so every tick is cleared even when the add was refused.
            RefreshSelectAll();
        }

        #endregion // Add

        #region Edit

        /// <summary>
        /// Returns the command that, when invoked, opens
        /// the dialog to edit the selected media item.
        /// </summary>
        public ICommand Edit
        {
            get
            {
                if (edit == null)
                {
                    edit = new RelayCommand(param => this.OnEditClick());
                }

                return edit;
            }
        }

        private void OnEditClick()
        {
            // Editing needs a non-empty list with exactly one ticked item; zero or several ticks
            // only show a message.
            if (ScreensaverMediaList.Count > 0)
            {
                List<ScreensaverMediaModel> mediaList = ScreensaverMediaList.Where(x => x.SelectedMediaProp).ToList();
                if (mediaList.Count == 0)
                {
                    MessageBox.Show("Please select a Media.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (mediaList.Count == 1)
                {
                    EditSelectedItem(mediaList.FirstOrDefault());
                }
                else
                {
                    MessageBox.Show("Please select only one Media.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                MessageBox.Show("Please add a Media.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void EditSelectedItem(ScreensaverMediaModel screensaverMediaModel)
        {
            try
            {
                ConfigureMediaView view = new ConfigureMediaView();
                // This local shadows the field, so the field still refers to the last add dialog.
                ConfigureMediaViewModel viewModel = new ConfigureMediaViewModel(baseModel, true, screensaverMediaModel);
                viewModel.EditItem += ViewModel_EditItem;
                view.DataContext = viewModel;
                viewModel.RequestClose += ViewModel_RequestClose;
                Taskbar.LaunchKeyboard(baseModel);
                ParentEnable = false;
                view.Show();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private void ViewModel_EditItem(ScreensaverMediaModel model)
        {
            // The item to replace is found again by its tick, not by the object given to the
            // dialog. Assigning it to SelectedMedia toggles its tick through the setter. If no
            // item is ticked when the dialog reports back, nothing is replaced and
            // RefreshSelectAll does not run.
            SelectedMedia = ScreensaverMediaList.Where(x => x.SelectedMediaProp).FirstOrDefault();

            if (SelectedMedia != null)
            {
                // The item being replaced is excluded, so saving with an unchanged path is
                // allowed.
                if (ScreensaverMediaList.Any(x => x.MediaPath.Equals(model.MediaPath) && x != SelectedMedia))
                {
                    MessageBox.Show("File already exists.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    // Removing and inserting at the same index keeps the item's position in the
                    // list.
                    int sIndex = ScreensaverMediaList.IndexOf(SelectedMedia);
                    ScreensaverMediaList.RemoveAt(sIndex);
                    ScreensaverMediaList.Insert(sIndex, model);
                    model.Click += CheckBox_Click;
                }

                if (viewModel != null)
                {
                    viewModel.AddItem -= ViewModel_AddItem;
                }
                RefreshSelectAll();
            }
        }

        #endregion // Edit

        #region Remove

        /// <summary>
        /// Returns the command that, when invoked, removes
        /// the selected media items.
        /// </summary>
        public ICommand Remove
        {
            get
            {
                if (remove == null)
                {
                    remove = new RelayCommand(param => this.OnRemoveClick());
                }

                return remove;
            }
        }

        /// <summary>
        /// Adds 30 for small icons or 50 for large icons to a base of 10, only when the taskbar is
        /// enabled; for example, taskbar on with large icons gives 60, and taskbar off gives 10.
        /// </summary>
        public double RowHeight
        {
            get
            {
                double val = 10;

                if (baseModel.ssModel.EnableTaskbar)
                {
                    if (baseModel.ssModel.UseSmallIcons)
                    {
                        val += 30;
                    }
                    else
                    {
                        val += 50;
                    }
                }

                return val;
            }
        }

        private void OnRemoveClick()
        {
            // This early return skips RefreshSelectAll, so ticks stay unchanged.
            if (ScreensaverMediaList.Count == 0)
            {
                MessageBox.Show("Please add a Media.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The ticked items are copied into a separate list, so the collection can be modified
            // inside the loop below.
            List<ScreensaverMediaModel> mediaList = ScreensaverMediaList.Where(x => x.SelectedMediaProp).ToList();
            int count = mediaList.Count();

            if (mediaList.Count() == 0)
            {
                MessageBox.Show("Please select a Media.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                if (MessageBox.Show(count == 1 ? "Do you want to delete the selected item?" : "Do you want to delete the selected items?", "Confirmation",
                                MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    // When SelectAll is true, the whole collection is cleared without checking
                    // each tick.
                    if (SelectAll)
                    {
                        ScreensaverMediaList.Clear();
                    }
                    else
                    {
                        foreach (ScreensaverMediaModel ssMediaModel in mediaList)
                        {
                            int sIndex = ScreensaverMediaList.IndexOf(ssMediaModel);
                            ScreensaverMediaList.RemoveAt(sIndex);
                        }
                    }
                }
            }

            // Reached after a "No" answer or an empty selection as well, so ticks are cleared in
            // those cases too.
            RefreshSelectAll();
        }

        #endregion // Remove

        #region Done

        /// <summary>
        /// Returns the command that, when invoked, closes
        /// the media list.
        /// </summary>
        public ICommand Done
        {
            get
            {
                if (done == null)
                {
                    done = new RelayCommand(param => this.OnDoneClick());
                }

                return done;
            }
        }

        public bool SelectAll
        {
            get { return _selectAll; }
            // Raises the change notification on every assignment, even if the value is the same.
            set
            {
                _selectAll = value;
                base.OnPropertyChanged("SelectAll");
            }
        }

        /// <summary>
        /// False when the collection is null or empty. The change is announced only from
        /// RefreshSelectAll.
        /// </summary>
        public bool CanSelect
        {
            get
            {
                return ScreensaverMediaList != null && ScreensaverMediaList.Count > 0;
            }
        }

        private void OnDoneClick()
        {
            // Raised with null event arguments, and does nothing when no handler is attached.
            if (RequestClose != null)
                RequestClose(this, null);
        }

        #endregion // Done

        #endregion // Presentation Properties

        #region Properties

        public ObservableCollection<ScreensaverMediaModel> ScreensaverMediaList
        {
            get
            {
                return baseModel.ssModel.ScreensaverSettingsModel.ScreensaverMedia.screensaverMediaModel;
            }
            set
            {
                baseModel.ssModel.ScreensaverSettingsModel.ScreensaverMedia.screensaverMediaModel = value;
                OnPropertyChanged("ScreensaverMediaList");
            }
        }

        public ScreensaverMediaModel SelectedMedia
        {
            get
            {
                return selectedMedia;
            }
            // Each assignment of a non-null item flips that item's tick, so selecting the same
            // item twice ticks it and then unticks it. Null only clears the field.
            set
            {
                if (value != null)
                {
                    value.SelectedMediaProp = !value.SelectedMediaProp;
                    CheckSelectAll();
                }
                selectedMedia = value;
                OnPropertyChanged("SelectedMedia");
            }
        }

        private void CheckBox_Click(object sender, EventArgs e)
        {
            CheckSelectAll();
        }

        private void CheckSelectAll()
        {
            // On an empty list, both counts are 0, so SelectAll becomes true.
            bool val = ScreensaverMediaList.Where(x => x.SelectedMediaProp).Count() == ScreensaverMediaList.Count;
            SelectAll = val;
        }

        #endregion // Properties

        #region Command Properties

        private RelayCommand _selectAll_Click;
        /// <summary>
        /// Returns command used to select or deselect all items
        /// </summary>
        public ICommand SelectAll_Click
        {
            get
            {
                if (_selectAll_Click == null)
                    _selectAll_Click = new RelayCommand(param => this.OnSelectAll());
                return _selectAll_Click;
            }
        }

        /// <summary>
        /// Applies the current value of SelectAll to every item.
        /// </summary>
        private void OnSelectAll()
        {
            UpdateListItems(SelectAll);
        }

        private void UpdateListItems(bool selectAll)
        {
            // This is the same collection that ScreensaverMediaList returns.
            foreach (ScreensaverMediaModel ssModel in baseModel.ssModel.ScreensaverSettingsModel.ScreensaverMedia.screensaverMediaModel)
            {
                ssModel.SelectedMediaProp = selectAll;
            }
        }

        /// <summary>
        /// Order: announce CanSelect, set SelectAll to false, then clear every item's tick to
        /// match.
        /// </summary>
        private void RefreshSelectAll()
        {
            base.OnPropertyChanged("CanSelect");
            SelectAll = false;
            UpdateListItems(SelectAll);
        }

        /// <summary>
        /// Starts as true, so the parent stays enabled until a dialog opens.
        /// </summary>
        private bool parentEnable = true;
        public bool ParentEnable
        {
            get { return parentEnable; }
            set
            {
                parentEnable = value;
                OnPropertyChanged("ParentEnable");
            }
        }

        #endregion // Command Properties

        /// <summary>
        /// Raised by OnDoneClick to ask the owner to close this list.
        /// </summary>
        public event System.EventHandler<System.EventArgs> RequestClose;
    }
}
