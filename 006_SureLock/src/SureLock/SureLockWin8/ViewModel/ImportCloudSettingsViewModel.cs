/*
 * Backs a screen for importing device settings from the cloud by cloud ID, with a history list of
 * earlier IDs kept in DBEntries. The Import command checks the ID, starts a SettingsImporter cloud
 * load and queues a modal wait dialog. Import_Completed closes that dialog and, on success, swaps
 * in the returned RootModel, raises Refresh and RefreshImportExportView, records the ID and
 * reloads the history. Picking a history row through SelectedIndex copies its ID into CloudId. The
 * first constructor subscribes to display changes so the button and list resize, and OnCancel
 * removes that subscription.
 */
using SureLockWin8.Common;
using SureLockWin8.Model;
using SureLockWin8.Utils;
using SureLockWin8.View;
using System;
using System.Linq;
using Utility.Logger;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Utility.Common;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;

namespace SureLockWin8.ViewModel
{
    public class ImportCloudSettingsViewModel : ViewModelBase, IClosable
    {
        public event EventHandler<EventArgs> RequestClose;
        public event RootModelHandler Refresh;
        public event RootModelHandler RefreshImportExportView;
        /// <summary>
        /// Main menu title as it was before InitView replaced it, so OnCancel can put it back.
        /// </summary>
        private string _prevTitle;
        private MainMenuViewModel _mainMenuViewModel;
        private double _buttonWidth;
        private Double height;
        private string _cloudId;
        private RelayCommand _clearHistory;
        private RelayCommand _import;
        private RelayCommand _cancel;
        private int _selectedIndex;


        /// <summary>
        /// The collection is replaced whole by RefreshDB and OnClearHistory through the DBEntries
        /// setter, so bindings pick up the new instance from the change notification.
        /// </summary>
        private ObservableCollection<NotificationItem> _dbEntries = new ObservableCollection<NotificationItem>();        

        /// <summary>
        /// _prevTitle must be read before InitView runs, because InitView overwrites TitleText. The
        /// static SystemEvents subscription lasts until OnCancel removes it.
        /// </summary>
        public ImportCloudSettingsViewModel(RootModel rm, MainMenuViewModel mainMenuViewModel)
        {
            _prevTitle = mainMenuViewModel.TitleText;
            _mainMenuViewModel = mainMenuViewModel;
            rootModel = rm;
            InitView();
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }
        
        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            SetDimensions();
        }

        /// <summary>
        /// Sizes come from the primary screen: on 1920x1080, ButtonWidth is 921.6 and
        /// listViewHeight is 540.
        /// </summary>
        private void SetDimensions()
        {
            double displayWidth = SystemParameters.PrimaryScreenWidth;
            double displayHeight = SystemParameters.PrimaryScreenHeight;
            ButtonWidth = displayWidth * 0.48;
            listViewHeight = displayHeight * 0.5;
        }

        /// <summary>
        /// The title changes only when a main menu view model was supplied; the single-argument
        /// constructor leaves it null.
        /// </summary>
        private void InitView()
        {
            SetDimensions();
            RefreshDB();
            if(_mainMenuViewModel!=null)
                _mainMenuViewModel.TitleText = "Import Settings from Cloud";
        }

        /// <summary>
        /// This constructor sets no main menu and does not subscribe to display changes, so sizes
        /// stay as computed here. The unsubscribe in OnCancel is then a no-op.
        /// </summary>
        public ImportCloudSettingsViewModel(RootModel rm)
        {
            rootModel = rm;
            InitView();
        }

        public ObservableCollection<NotificationItem> DBEntries
        {
            get
            {
                return this._dbEntries;
            } 

            set
            {
                _dbEntries = value;
                OnPropertyChanged("DBEntries");
            }
        }


        public Visibility _loadingScreenVisible = Visibility.Collapsed;
        public Visibility LoadingScreenVisible
        {
            get
            {
                return _loadingScreenVisible;
            }
            set
            {
                _loadingScreenVisible = value;
                OnPropertyChanged("LoadingScreenVisible");
            }
        }

        public double ButtonWidth
        {
            get { return _buttonWidth; }
            set { _buttonWidth = value; OnPropertyChanged("ButtonWidth"); }
        }
        public double listViewHeight
        {
            get { return height; }
            set { height = value; OnPropertyChanged("listViewHeight"); }
        }

        public string CloudId
        {
            get
            {
                return _cloudId;
            }
            set
            {
                _cloudId = value;
                OnPropertyChanged("CloudId");
            }
        }

        public ICommand ClearHistory
        {
            get
            {
                // Each command is created on first read and cached, so every later read returns
                // the same instance.
                return _clearHistory = _clearHistory ?? new RelayCommand((param) => this.OnClearHistory());
            }
        }

        public ICommand Import
        {
            get
            {
                return _import = _import ?? new RelayCommand((param) => this.OnImport());
            }
        }

        /// <summary>
        /// Replaces DBEntries with whatever LoadItems returns, which raises the DBEntries change
        /// notification.
        /// </summary>
        private void OnClearHistory()
        {
            NotificationItem dbEntry = new NotificationItem();
            DBEntries = dbEntry.LoadItems();        
        }

        public void RefreshDB()
        {
            NotificationItem dbEntry = new NotificationItem();
            DBEntries = dbEntry.ReadItemsFromDatabase();
        }

        /// <summary>
        /// BeginInvoke queues the modal dialog instead of blocking, so OnImport returns while
        /// ShowDialog waits on the UI thread.
        /// </summary>
        public void ShowLoadingScreen()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Views.DialogWindow view = new Views.DialogWindow();
                MessageViewModel viewModel = new MessageViewModel();
                viewModel.Title = "Import to Cloud";
                viewModel.waitMessage = "Please wait...";
                viewModel.Text = "Importing your device settings";
                view.DataContext = viewModel;
                view.ShowDialog();
            }));
            
            return;
        }

        /// <summary>
        /// Runs synchronously on the UI thread and finds a top-level window by its exact title. If
        /// no such window is found, nothing is closed. Otherwise its root visual and DataContext
        /// are cast, and its view model is asked to close.
        /// </summary>
        public static void CloseLoadingView()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Logger.LogMessage("++CloseLoadingView()");
                IntPtr loadingView = Win32.FindWindow(null, "SureLockWin8 Loading");
                if (loadingView != IntPtr.Zero)
                {
                    Views.DialogWindow view = (Views.DialogWindow)(HwndSource.FromHwnd(loadingView).RootVisual);
                    MessageViewModel viewModel = (MessageViewModel)view.DataContext;
                    viewModel.RaiseCloseAsync();
                }
                Logger.LogMessage("--CloseLoadingView()");
            }));            
        }

        /// <summary>
        /// An empty or whitespace ID stops before any importer is made. The completion handler is
        /// attached before LoadFromCloud, so a completion raised during that call is still handled,
        /// and the wait dialog is queued last.
        /// </summary>
        private void OnImport()
        {            
            if (string.IsNullOrWhiteSpace(CloudId))
            {
                MessageBox.Show("Invalid Cloud ID", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            SettingsImporter t_Import = new SettingsImporter(rootModel, true, false);
            t_Import.AddImportCompleted(Import_Completed);
            t_Import.LoadFromCloud(CloudId);
            ShowLoadingScreen();            
        }

        /// <summary>
        /// On success, rm becomes the new rootModel and is passed to both refresh events. The ID is
        /// then written with DBUtils.UpdateDB and the history is reloaded so it shows the new
        /// entry. The handler is detached whether the import succeeded or failed.
        /// </summary>
        private void Import_Completed(object sender, bool result, string reason, RootModel rm = null)
        {
            CloseLoadingView();
            if (result)
            {
                rootModel = rm;
                if (Refresh != null)
                     Refresh(rootModel);
                if(RefreshImportExportView != null)
                    RefreshImportExportView(rootModel);
                MessageBox.Show("Imported successfully", "Import Settings from Cloud", MessageBoxButton.OK, MessageBoxImage.Information);
                DBUtils.UpdateDB(1, CloudId);
                RefreshDB();
            }
            else
                MessageBox.Show(reason, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            if(sender is SettingsImporter)
                (sender as SettingsImporter).RemoveImportCompleted(Import_Completed);
            WindowManager.HideTouchKeyboard();
        }
        
        public ICommand Cancel
        {
            get
            {
                return _cancel = _cancel ?? new RelayCommand((param) => this.OnCancel());
            }
        }
        /// <summary>
        /// The touch keyboard is hidden only when something listens to RequestClose, and the event
        /// passes null as its EventArgs.
        /// </summary>
        private void OnCancel()
        {
            if (_mainMenuViewModel != null)
                _mainMenuViewModel.TitleText = _prevTitle;
            if (RequestClose != null)
            {
                this.RequestClose(this, null);
                WindowManager.HideTouchKeyboard();                                                                
            }
            SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
                // Copying the ID happens before the change notification, so CloudId is already
                // updated when listeners see SelectedIndex change.
                SetImportIdTextbox(value);
                OnPropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// An index of -1 means no row is selected, and CloudId keeps whatever was typed. Any other
        /// index must lie within the current DBEntries.
        /// </summary>
        public void SetImportIdTextbox(int index)
        {
            if (index != -1)
                CloudId = DBEntries[index].CloudIDProp;
        }
    }
}
