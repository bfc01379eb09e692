/*
 * Lists the screensaver media stored on the root model, keeps each row's check state in step with
 * a Select All flag, and opens an editor window to add or edit one entry. Add and Edit each build
 * a ScreensaverMediaEditViewModel, register a result callback and a closed handler, disable the
 * page through ParentEnable and show the window. The callbacks reject a duplicate MediaPath,
 * update the shared collection and then uncheck every row. Remove deletes the checked rows after
 * confirmation, and Done raises the navigation handlers so the parent can react. The list lives
 * inside rootModel, so every change here changes that model directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using SureLockWin8.Model;
using Utility.Model;
using Utility.Common;
using Utility;
using Utility.Logger;
using Views;


public sealed class ScreensaverMediaPage : ViewModelBase, IViewModel {

    #region variables
    private EventHandler<EventArgs>          _onNavigation;
    private ScreensaverMediaEditViewModel    _screensaverMedia;
    private ICommand                         _add;
    private ICommand                         _edit;
    private ICommand                         _remove;
    private ICommand                         _Done;
    private Boolean                          _selectAll;
    private ScreensaverMediaModel            _selectedMedia        = null;
    private RelayCommand                     _selectAllClick;
    private bool                             _parentEnable         = true;
    #endregion

    #region constructor
    /// <summary>
    /// rootModel must be assigned first because ScreensaverMediaList reads through it; each
    /// existing row then gets ProRow_Click so toggling its checkbox re-evaluates Select All, while
    /// rows added later are hooked in the add and edit callbacks.
    /// </summary>
    public ScreensaverMediaPage(RootModel moderoot){
        rootModel = moderoot;
        if (ScreensaverMediaList != null)
            foreach (ScreensaverMediaModel media in ScreensaverMediaList)
                media.Click += ProRow_Click;
    }
    #endregion

    #region public events
    //Handlers are notified when this page is done, so that the parent can
    //intercept and process pending changes/actions.
    public void AddChangedHandler(EventHandler<EventArgs> value) {
        // Handlers form a multicast delegate, and CloseCmd invokes all of them in one call.
        _onNavigation += value;
    }

    public void RemoveChangedHandler(EventHandler<EventArgs> value) {
        _onNavigation -= value;
    }
    #endregion

    #region public properties

    #region ICommand
    //Launch media editor
    public ICommand Add { get { return _add ?? (_add = new RelayCommand((e) => AddCmd())); } }

    //Launch media editor, Item Selected
    public ICommand Edit { get { return _edit ?? (_edit = new RelayCommand((e) => EditCmd())); } }

    //Remove from ListBox
    public ICommand Remove { get { return _remove ?? (_remove = new RelayCommand((e) => RemoveCmd())); } }

    //Exit from screensaver media
    public ICommand Done { get { return _Done ?? (_Done = new RelayCommand((e) => CloseCmd())); } }
    #endregion

    #region Expose Row Height Setting
    /// <summary>
    /// Starts at 10 and adds 30 for small taskbar icons or 50 otherwise, but only when the taskbar
    /// is enabled; for example, an enabled taskbar with large icons gives 60.
    /// </summary>
    public double RowHeight {
        get {
            double height = 10;
            if (rootModel.ssModel.EnableTaskbar) {
                if (rootModel.ssModel.UseSmallIcons)
                    height += 30;
                else
                    height += 50;
            }

            return height;
        }
    }

    #endregion

    #region Check Select All
    /// <summary>
    /// Setting this only stores the value and raises the change notice; the rows are updated
    /// separately by SelectAllCheckChanged.
    /// </summary>
    public Boolean SelectAll {
       
        get { return _selectAll; }
        set {
             _selectAll = value;               
             OnPropertyChanged("SelectAll");
         }
    }
    #endregion

    #region Enable Task bar
    public Boolean CanSelect {
        get{
            // False when the list is null or empty, so selection controls bound to it stay off
            // with nothing to select.
            return ((ScreensaverMediaList != null) && (ScreensaverMediaList.Count > 0)) ? true : false;                
        }
    }
    #endregion

    #region screensavemedialist
    public ObservableCollection<ScreensaverMediaModel> ScreensaverMediaList {
        get {
            return rootModel.ssModel.ScreensaverSettingsModel.ScreensaverMedia.screensaverMediaModel;
        }
        set {
            rootModel.ssModel.ScreensaverSettingsModel.ScreensaverMedia.screensaverMediaModel = value;
            OnPropertyChanged("ScreensaverMediaList");
        }
    }
    #endregion

    #region Selected Media
    public ScreensaverMediaModel SelectedMedia {
        get { return _selectedMedia; }
        set {
            // Picking an item toggles its check rather than setting it, so picking a checked row
            // unchecks it; a null value, such as a cleared selection, skips the toggle and the
            // Select All check.
            if(value != null)
            {
                value.SelectedMediaProp = !value.SelectedMediaProp;
                CheckSelectAll();
            }

            _selectedMedia = value;
            OnPropertyChanged("SelectedMedia");
        }
    }


    //Event handler for ProRow CheckBox on Check or Uncheck
    void ProRow_Click(object sender, System.EventArgs e)
    {
        CheckSelectAll();
    }

    void CheckSelectAll()
    {            
        // True only when every row is checked; for an empty list the counts are 0 and 0, so the
        // result is true.
        bool selectall = (ScreensaverMediaList.Where(media => media.SelectedMediaProp == true).Count() == ScreensaverMediaList.Count);
        SelectAll = selectall;           
    }

    #region Select All Check box
    public ICommand SelectAll_Click {
        get { return _selectAllClick ?? (_selectAllClick = new RelayCommand((e) => SelectAllcmd())); }
    }

    private void SelectAllcmd()
    {                     
        // Copies the current SelectAll value onto every row, checking or unchecking the whole list
        // at once.
        SelectAllCheckChanged(SelectAll);            
    }

    private void SelectAllCheckChanged(Boolean isChecked)
    {
        foreach (ScreensaverMediaModel media in ScreensaverMediaList)
        {
            media.SelectedMediaProp = isChecked;
        }
    }

    /// <summary>
    /// Called after each add, edit and remove, so no row stays checked after a change and Select
    /// All is cleared.
    /// </summary>
    private void updateSelectAllcheckbox()
    {
        //Clear Selected Item Listbox
        OnPropertyChanged("ScreensaverMediaList");
        SelectAll = false;
        SelectAllCheckChanged(SelectAll);
    }
    #endregion

    #region
    public Boolean ParentEnable {
        get { return _parentEnable; }
        set {
            _parentEnable = value;
            OnPropertyChanged("ParentEnable");
        }
    }
    #endregion

    #endregion

    #endregion

    #region private methods

    //Add Button pressed, Launch media editor
    private void AddCmd() {
        try {
            // The editor is opened with false and a null model for a new entry; Show does not
            // block, so ParentEnable stays false until EditorClosed runs.
            EditorWindow wnd = new EditorWindow();
            _screensaverMedia = new ScreensaverMediaEditViewModel(rootModel, false, null);
            // The editor is kept in _screensaverMedia so this callback can be detached later from
            // the same instance.
            _screensaverMedia.AddMediaAdded(new ScreensaverMediaEditViewModel.MediaCallback(screensaverMedia_PickList_PickListClicked));
            wnd.DataContext = _screensaverMedia;
            _screensaverMedia.AddClosed(new EventHandler<EventArgs>(EditorClosed));
            WindowManager.LaunchTouchKeyboard(rootModel);
            ParentEnable = false;
            wnd.Show();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }

    //Editor closed, enable the page again and hide the touch keyboard
    private void EditorClosed(object sender, EventArgs e) {
        ParentEnable = true;
        WindowManager.HideTouchKeyboard();
    }

    //Media editor passes back the media model to be added.
    void screensaverMedia_PickList_PickListClicked(ScreensaverMediaModel smmodel)
    {
        // Duplicates are matched by MediaPath; a new entry is hooked to ProRow_Click before it
        // joins the list.
        if (ScreensaverMediaList.Where(e => e.MediaPath == smmodel.MediaPath).FirstOrDefault() == null)
        {
            smmodel.Click += ProRow_Click;
            ScreensaverMediaList.Add(smmodel);                
        }
        else
            MessageBox.Show(Constants.Duplicate_Media, Constants.Msg_Title, MessageBoxButton.OK, MessageBoxImage.Error);

        // Delegate removal matches by target and method, so a fresh delegate detaches the one
        // registered in AddCmd.
        if (_screensaverMedia != null)
            _screensaverMedia.RemoveMediaAdded(new ScreensaverMediaEditViewModel.MediaCallback(screensaverMedia_PickList_PickListClicked));

        updateSelectAllcheckbox();
    }

    //Edit Button pressed, if single item selected, launch media editor with this item also null check to make sure
    //at least something is present in the Media List
    private void EditCmd()
    {
        // An empty list gives Missing_Media, no checked row gives Edit_Media_Error, and more than
        // one gives Edit_Selection_Error; only exactly one checked row opens the editor.
        if (ScreensaverMediaList.Count > 0)
        {
            List<ScreensaverMediaModel> screensavermedia = ScreensaverMediaList.Where((e) => { return e.SelectedMediaProp == true; }).ToList();
            if (screensavermedia.Count == 0)
                MessageBox.Show(Constants.Edit_Media_Error, Constants.Msg_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            else if(screensavermedia.Count == 1)
                Edit_ScreenSaver(screensavermedia.First());
            else
                MessageBox.Show(Constants.Edit_Selection_Error, Constants.Msg_Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        else
            MessageBox.Show( Constants.Missing_Media, Constants.Msg_Title, MessageBoxButton.OK, MessageBoxImage.Error);                
    }

    private void Edit_ScreenSaver(ScreensaverMediaModel selectedMedia)
    {
        try {
            EditorWindow wnd = new EditorWindow();
            // Passing true and the checked model sets the editor up for an existing entry, whose
            // result arrives through the MediaEdited callback.
            ScreensaverMediaEditViewModel SSavemediaPickList = new ScreensaverMediaEditViewModel(rootModel, true, selectedMedia);
            SSavemediaPickList.AddMediaEdited(new ScreensaverMediaEditViewModel.MediaCallback(SSavemediaPickList_EditExistingMedia));
            wnd.DataContext = SSavemediaPickList;
            SSavemediaPickList.AddClosed(new EventHandler<EventArgs>(EditorClosed));
            WindowManager.LaunchTouchKeyboard(rootModel);
            ParentEnable = false;
            wnd.Show();               
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }

    void SSavemediaPickList_EditExistingMedia(ScreensaverMediaModel mm)
    {
        // Re-finds the first checked row; assigning it through SelectedMedia toggles that row to
        // unchecked and re-runs the Select All check, while the reference is still used below to
        // locate it.
        SelectedMedia = ScreensaverMediaList.Where((e) => { return e.SelectedMediaProp == true; }).FirstOrDefault();

        if (SelectedMedia != null) {
            // The entry being replaced is excluded, so saving with an unchanged path is not
            // counted as a duplicate.
            if (ScreensaverMediaList.Where((e) => { return e.MediaPath  == mm.MediaPath && e != SelectedMedia ; }).FirstOrDefault() != null)
                MessageBox.Show(Constants.Duplicate_Media, Constants.Msg_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            else {
                // Removing and inserting at the same index keeps the edited entry in its old
                // position, and the new model is hooked to ProRow_Click.
                int index = ScreensaverMediaList.IndexOf(SelectedMedia);
                ScreensaverMediaList.RemoveAt(index);
                ScreensaverMediaList.Insert(index, mm);
                mm.Click += ProRow_Click;
            }

            if (_screensaverMedia != null)
                _screensaverMedia.RemoveMediaAdded(new ScreensaverMediaEditViewModel.MediaCallback(screensaverMedia_PickList_PickListClicked));

            updateSelectAllcheckbox();
        }
    }

    //Remove Button pressed, Remove items from media list
    private void RemoveCmd() {
        // An empty list shows Missing_Media and stops before any other check.
        if (ScreensaverMediaList.Count == 0) {
            MessageBox.Show(Constants.Missing_Media, Constants.Msg_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        List<ScreensaverMediaModel> screensavermedia = ScreensaverMediaList.Where((e) => { return e.SelectedMediaProp == true; }).ToList();
        int count = screensavermedia.Count();

        if (screensavermedia.Count() == 0) {
            MessageBox.Show(Constants.Edit_Media_Error, Constants.Msg_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        // The prompt picks the singular or plural text from the checked count; rows are removed
        // only on Yes.
        if (MessageBox.Show(((count == 1) ? Constants.RemoveSingle : Constants.RemovePlural), Constants.Confirm_Delete,MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes) 
        {
            // With Select All set, the whole list is cleared at once; otherwise each index is
            // looked up fresh because earlier removals shift later items, e.g. checked rows at 1
            // and 3 become 1 and then 2.
            if (SelectAll)
                ScreensaverMediaList.Clear();
            else
                foreach (ScreensaverMediaModel smm in screensavermedia)
                {
                    int rem_index = ScreensaverMediaList.IndexOf(smm);
                    ScreensaverMediaList.RemoveAt(rem_index);
                }
        }
        
        // Runs on both Yes and No, so every row is unchecked whichever answer was given.
        updateSelectAllcheckbox();
    }

    //Done Button pressed, exit from screensaver media management back to parent
    private void CloseCmd() {
        // Copying to a local means the handler checked for null is the one invoked; the event args
        // are passed as null.
        EventHandler<EventArgs> handler = _onNavigation;
        if (handler != null)
            handler(this, null);
    }

    #endregion
}
