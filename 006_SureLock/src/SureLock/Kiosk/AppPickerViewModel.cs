/*
 * Builds the list of applications a user can pick from and reports the pick through the Refreshed
 * event. The list is loaded on a background thread from cached application files and from a fixed
 * list of system executables, then merged and sorted by name. A pick comes either from a checked
 * list entry confirmed with Done, or from an .exe chosen in a file dialog opened by setting
 * BrowseOther to true. Both paths set SelectedApplication and raise Refreshed, while Cancel raises
 * Refreshed without changing the selection.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Utility.Common;
using Utility.Logger;
using Utility.Model;
using SureLockWin8.Model;

public sealed class AppPickerViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// Raised with null event args after Done finds a checked entry, after a file is chosen in the
    /// dialog, and on Cancel; on Cancel SelectedApplication keeps whatever value it already had.
    /// </summary>
    public event EventHandler<EventArgs> Refreshed;
    private InstalledApplicationModel selectedApplication;
    public BackgroundWorker Worker;
    private ObservableCollection<InstalledApplicationModel> installedApps;
    private bool isLoading;
    private bool isBrowseOther;
    private InstalledApplicationModel item;
    private RelayCommand doneCommand;
    private RelayCommand browseCommand;
    private RelayCommand cancelCommand;
    /// <summary>
    /// Starts collapsed, so the list stays hidden until the first load ends and SetLoading(false)
    /// shows it.
    /// </summary>
    private Visibility ListVisible= Visibility.Collapsed;
    /// <summary>
    /// Loading starts right away on its own thread, so the constructor returns before InstalledApps
    /// is filled.
    /// </summary>
    public AppPickerViewModel(RootModel vm)
    {
        rootModel = vm;
        WindowManager.HideTouchKeyboard();
        LoadApplications();
    }

    public InstalledApplicationModel SelectedApplication
    {
        get { return selectedApplication; }
        // Unlike the other setters here, this one raises no property change notification.
        set { selectedApplication = value; }
    }

    public ObservableCollection<InstalledApplicationModel> InstalledApps
    {
        get { return installedApps; }
        set 
        { 
            installedApps = value;
            OnPropertyChanged("InstalledApps");
        }
    }

    public bool Loading
    {
        get { return isLoading; }
        set
        {
            isLoading = value;
            OnPropertyChanged("Loading");
        }
    }

    public bool BrowseOther
    {
        get { return isBrowseOther; }
        set
        {
            isBrowseOther = value;
            // On true the dialog is queued before the notification fires; on false nothing else
            // happens. The setter never compares with the old value, so setting true again queues
            // another dialog.
            BrowseOtherCommand(value);
            OnPropertyChanged("BrowseOther");
        }
    }

    public Visibility ListVisibility
    {
        get => ListVisible;

        set
        {
            ListVisible = value;
            OnPropertyChanged(nameof(ListVisibility));
        }
    }

    public InstalledApplicationModel SelectedItem
    {
        get { return item; }
        set 
        {
            // A null value is ignored, so the last item stays selected. Selected is set on each
            // new item but never cleared on earlier ones, so several entries can be checked at
            // once.
            if (value != null)
            {
                item = value;
                item.Selected = true;
                OnPropertyChanged("SelectedItem");
            }
        }
    }

    public ICommand Done => doneCommand ?? (doneCommand = new RelayCommand(DoneCommand));

    #region Done
    private void SelectCheckedApplication()
    {
        if (InstalledApps != null)
        {
            // Takes the first checked entry in list order, which is by AppName. If none is
            // checked, nothing is set and Refreshed is not raised.
            var selectedApplication = InstalledApps.Where(a => a.Selected).FirstOrDefault();
            if (selectedApplication != null)
            {
                SelectedApplication = selectedApplication;
                OnRefreshed();
            }
        }
    }

    private void DoneCommand(object o)
    {
        SelectCheckedApplication();
    }
    #endregion

    #region Browse Selected

    #region BrowseSelected
    private void ShowBrowseDialog()
    {
        try
        {
            // The dialog is queued on the current thread's dispatcher, so it runs after the
            // BrowseOther setter has returned.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                const bool DEREFERENCE_LINKS = false;
                // Configure open file dialog box
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.DefaultExt = ".exe";
                dlg.Filter = "Executable files (*.EXE)|*.exe";
                dlg.InitialDirectory = "C:\\Windows\\System32\\";
                // With DereferenceLinks off, a chosen shortcut comes back as the shortcut's own
                // path rather than its target.
                dlg.DereferenceLinks = DEREFERENCE_LINKS;
                // Show open file dialog box
                bool? result = dlg.ShowDialog();

                // Process open file dialog box results
                if (result == true)
                {
                    // Open document
                    string filename = dlg.FileName;
                    string safeFileName = dlg.SafeFileName;
                    // The chosen file becomes the selection without an icon, named by its file
                    // name with extension. For example, C:\Windows\System32\notepad.exe gives
                    // AppName notepad.exe.
                    SelectedApplication = new InstalledApplicationModel
                    {
                        AppName = safeFileName,
                        AppPath = filename,
                    };
                    OnRefreshed();
                }
                else
                {
                    // Resetting the flag lets a later browse set it to true again; setting it to
                    // false opens no dialog.
                    BrowseOther = false;
                }
                // Raised after either outcome, which also publishes a list that was loaded while
                // browsing.
                OnPropertyChanged("InstalledApps");
            }));
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }


    public ICommand BrowseSelected
    {
        // Only sets BrowseOther to true; the property's setter is what opens the dialog.
        get { return browseCommand ?? (browseCommand = new RelayCommand(o => OnBrowseSelected())); }
    }

    private void OnBrowseSelected()
    {
        BrowseOther = true;
    }
    #endregion

    #endregion

    #region Cancel
    public ICommand Cancel
    {
        get { return cancelCommand ?? (cancelCommand = new RelayCommand(o => OnCancel())); }
    }

    private void OnCancel()
    {
        OnRefreshed();
    }
    #endregion

    #region Other Methods
    private void BrowseOtherCommand(bool isBrowseOther)
    {
        if (isBrowseOther)
        {
            ShowBrowseDialog();
        }
    }

    private void LoadApplications()
    {
        SetLoading(true);
        
        Thread thread = new Thread(() =>
        {
            var cachedApps = GetCachedApplications();
            var systemApps = GetSystemApplications();

            // Union removes duplicates by the model's equality, and OrderBy mixes cached and
            // system entries alphabetically by AppName.
            var apps = cachedApps.Union(systemApps).OrderBy(a => a.AppName);
            // While browsing, only the backing field is written, so no notification goes out here;
            // the dialog's later OnPropertyChanged("InstalledApps") publishes it instead.
            if (BrowseOther)
                installedApps = new ObservableCollection<InstalledApplicationModel>(apps);
            else
                InstalledApps = new ObservableCollection<InstalledApplicationModel>(apps);

            SetLoading(false);
        });
        
        thread.Start();
        
    }

    private ObservableCollection<InstalledApplicationModel> GetSystemApplications()
    {
        ObservableCollection<InstalledApplicationModel> apps = new ObservableCollection<InstalledApplicationModel>();
        try
        {
            // A path is kept only if the file exists and its version info has a non-blank
            // description, which becomes the display name. Any exception ends the scan and returns
            // the entries gathered so far.
            string[] systemApps = ApplicationConstants.SYSTEM_APPS;
            foreach (var path in systemApps)
            {
                if (File.Exists(path))
                {
                    var icon = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.Icon.ExtractAssociatedIcon(path).Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    // Freezing lets the bitmap, built on the loader thread, be used from the UI
                    // thread.
                    icon.Freeze();
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(path);
                    if (fvi != null && !string.IsNullOrWhiteSpace(fvi.FileDescription))
                    {
                        string fileDesc = fvi.FileDescription;
                        apps.Add(new InstalledApplicationModel
                        {
                            AppIcon = icon,
                            AppName = fileDesc,
                            AppPath = path
                        });
                    }

                }
            }

        }
        catch (Exception)
        {

        }


        return apps;
    }

    private ObservableCollection<InstalledApplicationModel> GetCachedApplications()
    {
        ObservableCollection<InstalledApplicationModel> apps =
            new ObservableCollection<InstalledApplicationModel>();
        try
        {
            // Searches the cached applications folder and all its subfolders for names matching
            // .CACHEDAPP*. Any exception ends the scan and keeps the entries found so far.
            var allfiles = Directory.GetFiles(@"C:\ProgramData\ZALTALIO USA\SureLock\Cached Applications.DAT",
                ".CACHEDAPP*", SearchOption.AllDirectories);
            foreach (var eachfile in allfiles)
            {
                if (!string.IsNullOrWhiteSpace(eachfile))
                {
                    // Files whose path contains .CACHEDAPP.Sync are skipped.
                    if (!eachfile.Contains(".CACHEDAPP.Sync"))
                    {
                        // A cached file is listed only if it resolves to an .exe that is not in
                        // the exceptions list. The entry's AppPath is the cached file itself, not
                        // the resolved target.
                        string target = AppHelpers.ResolveShortcutTarget(eachfile);
                        if (!string.IsNullOrWhiteSpace(target) &&
                            target.EndsWith(".exe", StringComparison.InvariantCultureIgnoreCase) &&
                            !ApplicationConstants.AppsListExceptions.Any(x => x.Equals(target, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            var icon = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.Icon.ExtractAssociatedIcon(eachfile).Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                            icon.Freeze();

                            // The display name is the cached file's name with its last extension
                            // removed.
                            string fileDesc = Path.GetFileNameWithoutExtension(eachfile);
                            apps.Add(new InstalledApplicationModel
                            {
                                AppIcon = icon,
                                AppName = fileDesc,
                                AppPath = eachfile
                            });
                        }
                    }
                }
            }

        }
        catch (Exception)
        {
        }

        return apps;
    }

    /// <summary>
    /// Sets the loading.
    /// </summary>
    /// <param name="value">if set to <c>true</c> [value].</param>
    private void SetLoading(bool value)
    {
        // Loading and ListVisibility always move together: the list is collapsed while loading and
        // visible once loading ends.
        Loading = value;
        if (value)
            ListVisibility = Visibility.Collapsed;
        else
            ListVisibility = Visibility.Visible;
    }
    #endregion

    #region Public Method
    public void OnRefreshed()
    {
        if (Refreshed != null)
        {
            Refreshed(this, null);
        }
    }
    #endregion

}
