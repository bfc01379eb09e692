/*
 * Backs a list screen whose done command saves the shared root model and closes the screen, and
 * which can open keyboard and mouse filtering panels. The constructor replaces the main menu's
 * title with a looked-up string and keeps the old title so the done command can restore it.
 * Closing is signalled through a done-selecting event whose subscriber list is updated without
 * locks. Each filtering command builds a child settings view model over the same root model and
 * main menu, shows it through a visibility flag, and hides it when the child raises its event.
 */
using System;
using SureLockWin8.Model;
using Utility.Common;
using Utility.SureLock;

public sealed class ListViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// Combined delegate of every done-selecting subscriber; it is written only through
    /// compare-exchange in AddFinished and RemoveFinished, and RaiseFinished reads it once.
    /// </summary>
    private EventHandler<EventArgs> m_bDoneSelecting;
    private MainMenuViewModel m_objSureSpectTabWindow;
    private string m_sSureSpectTabWindow_OriginalTitleText;
    private RelayCommand m_listViewDone;
    private RelayCommand m_KeyboardFiltering;
    private RelayCommand m_MouseFiltering;
    private MouseSettingsViewModel _mouseFilteringViewModel;
    private bool _mouseFilteringVisible;
    private bool _keyboardFilteringVisible;
    private KeyboardSettingsViewModel _keyboardFilteringViewModel;

    public ListViewModel(RootModel apps, MainMenuViewModel gotoSScreenWindow)
    {
        this.rootModel = apps;

        // With no main menu the title is left alone, and the done command skips restoring it.
        if (gotoSScreenWindow != null)
        {

            this.m_objSureSpectTabWindow = gotoSScreenWindow;
            this.m_sSureSpectTabWindow_OriginalTitleText = gotoSScreenWindow.TitleText;

            gotoSScreenWindow.TitleText = StringLookup.Instance.Lookup("SEL_MOUSE");
        }
    }

    /// <summary>
    /// Subscribes a handler that is called when the ViewModel is done selecting, this should close the view.
    /// </summary>
    public void AddFinished(EventHandler<EventArgs> value)
    {
        EventHandler<EventArgs> iRaised;
        EventHandler<EventArgs>
            iComparand;
        // Reads the current delegate, builds the combined one, and stores it only if the field
        // still holds what was read; if another thread changed it in between, the loop retries on
        // the new value so no subscription is lost.
        do
        {
            iRaised = this.m_bDoneSelecting;
            iComparand = (EventHandler<EventArgs>)Delegate.Combine(iRaised, value);
        } while (!ReferenceEquals(
                     System.Threading.Interlocked.CompareExchange(
                         ref this.m_bDoneSelecting,
                         iComparand, iRaised), iRaised));
    }

    /// <summary>
    /// Unsubscribes a handler from the done selecting notification.
    /// </summary>
    public void RemoveFinished(EventHandler<EventArgs> value)
    {
        EventHandler<EventArgs> iRaised;
        EventHandler<EventArgs>
            iComparand;
        do
        {
            iRaised = this.m_bDoneSelecting;
            // Delegate.Remove yields null once the last handler is removed, leaving the field null
            // so RaiseFinished calls nothing.
            iComparand = (EventHandler<EventArgs>)Delegate.Remove(iRaised, value);
        } while (!ReferenceEquals(
                     System.Threading.Interlocked.CompareExchange(
                         ref this.m_bDoneSelecting,
                         iComparand, iRaised), iRaised));
    }


    /// <summary>
    /// Handles when the user clicks on the gear to go back to the settings page
    /// </summary>
    public System.Windows.Input.ICommand ListView_Done
    {
        get
        {
            if (this.m_listViewDone is null)
            {
                // Built on first get and the same instance returned afterwards, so every binding
                // shares one command.
                this.m_listViewDone = new RelayCommand(p => this.ListView_DoneExecuted(p));
            }

            return this.m_listViewDone;
        }
    }


    /// <summary>
    /// Handles when the done command is executed
    /// </summary>
    private void ListView_DoneExecuted(object obj)
    {
        //Save everything
        AppHelpers.SaveModelToFile(this.rootModel, string.Empty, false);

        // The model is saved and the title restored before finished is raised, so handlers that
        // close the view run after both.
        if (m_objSureSpectTabWindow is not null)
        {
            this.m_objSureSpectTabWindow.TitleText = this.m_sSureSpectTabWindow_OriginalTitleText;
        }

        RaiseFinished();
    }

    /// <summary>
    /// Notifies the subscribed handlers that selecting is done
    /// </summary>
    public void RaiseFinished()
    {
        // Copying to a local means a handler removed on another thread after the null check cannot
        // cause a null call; sender is this and the event args are null.
        EventHandler<EventArgs> iRaised = m_bDoneSelecting;
        iRaised?.Invoke(this, null);
    }

    public System.Windows.Input.ICommand Listview_KeyboardFiltering
    {
        get
        {
            if (this.m_KeyboardFiltering is null)
            {
                this.m_KeyboardFiltering = new RelayCommand(p => this.Listview_KeyboardFilteringExecuted(p));
            }

            return this.m_KeyboardFiltering;
        }
    }

    /// <summary>
    /// Handles when the KeyboardFiltering is clicked
    /// </summary>
    private void Listview_KeyboardFilteringExecuted(object obj)
    {
        // Each click builds a new child over the same root model and main menu; the setter hooks
        // its SettingsChanged before the flag shows the panel.
        this.keyboardFilteringViewModel = new KeyboardSettingsViewModel(this.rootModel, this.m_objSureSpectTabWindow);
        this.KeyboardFilteringVisible = true;
    }


    public System.Windows.Input.ICommand Listview_MouseFiltering
    {
        get
        {
            if (this.m_MouseFiltering is null)
            {
                this.m_MouseFiltering = new RelayCommand(p => this.Listview_MouseFilteringExecuted(p));
            }

            return this.m_MouseFiltering;
        }
    }


    /// <summary>
    /// Handles when the MouseFiltering is clicked
    /// </summary>
    private void Listview_MouseFilteringExecuted(object obj)
    {
        // Each click builds a new child; the setter subscribes to its finished event before the
        // flag shows the panel.
        this.mouseFilteringViewModel = new MouseSettingsViewModel(this.rootModel, this.m_objSureSpectTabWindow);
        this.MouseFilteringVisible = true;
    }

    public MouseSettingsViewModel mouseFilteringViewModel
    {
        get => _mouseFilteringViewModel;
        set
        {
            // A null value is ignored, so the field, subscription and notification stay as they
            // were.
            if (value is not null)
            {
                _mouseFilteringViewModel = value;
                // The child's finished event hides the mouse panel through
                // mouseFilteringViewModel_DoneSelecting.
                _mouseFilteringViewModel.AddFinished(mouseFilteringViewModel_DoneSelecting);

                // Ensure the view of "mouseFilteringViewModel" is updated
                OnPropertyChanged(nameof(mouseFilteringViewModel));
            }
        }
    }

    private void mouseFilteringViewModel_DoneSelecting(object sender, EventArgs e)
    {
        // Hides the mouse panel when the child reports it is done.
        this.MouseFilteringVisible = false;
        this.mouseFilteringViewModel = null;
    }


    public bool MouseFilteringVisible
    {
        get => _mouseFilteringVisible;
        set
        {
            // Notification is raised on every set, even when the value has not changed.
            _mouseFilteringVisible = value;

            // Ensure the view of "MouseFilteringVisible" is updated
            OnPropertyChanged(nameof(MouseFilteringVisible));
        }
    }

    public bool KeyboardFilteringVisible
    {
        get => _keyboardFilteringVisible;
        set
        {
            _keyboardFilteringVisible = value;

            // Ensure the view of "KeyboardFilteringVisible" is updated
            OnPropertyChanged(nameof(KeyboardFilteringVisible));
        }
    }

    public KeyboardSettingsViewModel keyboardFilteringViewModel
    {
        get => _keyboardFilteringViewModel;
        set
        {
            _keyboardFilteringViewModel = value;
            // Hooks SettingsChanged rather than a finished event, so any settings change reported
            // by the child hides the keyboard panel.
            _keyboardFilteringViewModel.SettingsChanged += KeyboardFilteringViewModel_DoneSelecting;

            // Ensure the view of "keyboardFilteringViewModel" is updated
            OnPropertyChanged(nameof(keyboardFilteringViewModel));
        }
    }

    private void KeyboardFilteringViewModel_DoneSelecting(object sender, EventArgs e)
    {
        // Only the flag is cleared; the child view model stays assigned.
        this.KeyboardFilteringVisible = false;
    }
}
