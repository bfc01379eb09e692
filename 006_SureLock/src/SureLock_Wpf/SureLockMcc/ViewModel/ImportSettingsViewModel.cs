/*
 * Backs a dialog that imports settings from a file into the application's root model. The view's
 * width, height and button margin are scaled from the primary screen size, and they are recomputed
 * whenever display settings change until the dialog closes. Browse fills Filename, and OK shows a
 * loading screen and runs an Import on a background thread. The completion handler swaps in the
 * imported model, raises both refresh events and then hides the loading screen before showing a
 * result message. Closing raises Close, calls Taskbar.HideKeyboard and detaches the
 * display-settings handler.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using SureLockWin8.Common;
using SureLockWin8.Interfaces;
using SureLockWin8.Model;
using SureLockWin8.Utils;
using Utility.Common;
using Taskbar = SureLockWin8.Common.Taskbar;

namespace SureLockWin8.ViewModel
{
    public class ImportSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the file dialog from the most recent Browse; each Browse replaces it.
        /// </summary>
        OpenFileDialog dlg;
        public ImportSettingsViewModel(RootModel bm)
        {
            baseModel = bm;
            InitView();
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        #region Implementation

        /// <summary>
        /// Default path shown and used until the user browses or edits Filename.
        /// </summary>
        private string _filename = @"C:\Users\SureLock.settings";

        private Thickness _margin;
        private double _viewWidth;
        private double _viewHeight;

        public event EventHandler<EventArgs> Close;
        public event MyEventHandler Refresh;
        public event MyEventHandler RefreshImportExportView;
        public event ShowMessageEvent showMessage;
        public event EventHandler<EventArgs> showLoadingScreen;
        public event EventHandler<EventArgs> hideLoadingScreen;

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            InitView();
        }

        /// <summary>
        /// Initialize Screen Dimension
        /// </summary>
        private void InitView()
        {
            var height = (SystemParameters.PrimaryScreenHeight);
            var width = (SystemParameters.PrimaryScreenWidth);

            if (Utils.Utils.IsLandscape)
            {
                // Scales from a 1366x768 landscape reference: on 1920x1080 this gives
                // 1920*900/1366 ≈ 1265 wide and 1080*280/768 = 393.75 high.
                ViewWidth = (width * 900) / 1366;
                ViewHeight = (height * 280) / 768;
            }
            else
            {
                // The portrait reference is 768x1366, so a 768x1366 screen gets exactly 600 by
                // 280.
                ViewWidth = (width * 600) / 768;
                ViewHeight = (height * 280) / 1366;
            }

            // Bottom margin is ViewHeight*5/230, e.g. a height of 280 gives about 6.09.
            ButtonMargin = new Thickness(0, 0, 0, (ViewHeight * 5) / 230);
        }

        #endregion Implementation

        #region Properties

        /// <summary>
        /// Margin For Cancel OK Button
        /// </summary>
        public Thickness ButtonMargin
        {
            get { return _margin; }
            set
            {
                _margin = value;
                OnPropertyChanged("ButtonMargin");
            }
        }

        /// <summary>
        /// Width Of View
        /// </summary>
        public double ViewWidth
        {
            get { return _viewWidth; }
            set
            {
                _viewWidth = value;
                OnPropertyChanged("ViewWidth");
            }
        }

        /// <summary>
        /// Height Of View
        /// </summary>
        public double ViewHeight
        {
            get { return _viewHeight; }
            set
            {
                _viewHeight = value;
                OnPropertyChanged("ViewHeight");
            }
        }

        #endregion Properties

        #region Dilaog Buttons

        private RelayCommand _cancel;

        /// <summary>
        /// Cancel command
        /// </summary>
        public ICommand Cancel
        {
            get
            {
                if (_cancel == null)
                {
                    // Created on first access; later reads return the same command instance.
                    _cancel = new RelayCommand(param => OnCancel());
                }
                return _cancel;
            }
        }

        private void OnCancel()
        {
// ReSharper disable once ObjectCreationAsStatement
            new EventArgs();
            CloseEvent(true);
        }

        private void CloseEvent(bool complete)
        {
            // Cancel passes a new EventArgs, while OK and the empty-path case pass null, so Close
            // handlers can tell a cancel from the other closes.
            EventArgs e = null;
            if (complete)
            {
                e = new EventArgs();
            }
            // The keyboard hide and the display-settings unsubscription run only when a Close
            // handler is attached.
            if (Close != null)
            {
                Close(this, e);
                Taskbar.HideKeyboard();
                SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            }
        }

        private RelayCommand _ok;

        /// <summary>
        /// OK Command
        /// </summary>
        public ICommand OK
        {
            get
            {
                if (_ok == null)
                {
                    _ok = new RelayCommand(param => OnOk());
                }
                return _ok;
            }
        }

        public void waitAfterImport()
        {
            if (showLoadingScreen != null) {
                // Passes null event args to subscribers.
                showLoadingScreen(this, null);
            }
        }

        public void DisplayMessage(String message, String title) {
            // Hides the loading screen before the message, so one call serves both the success and
            // the error outcomes.
            if (hideLoadingScreen != null) {
                hideLoadingScreen(this, null);
            }
            if (showMessage != null) {
                showMessage(message, title);
            }
        }

        private void OnOk() {
            // A null, empty or whitespace-only path skips the import, reports an error and closes
            // the dialog.
            if(!String.IsNullOrWhiteSpace(Filename)) {
                waitAfterImport();
                // The import runs off the calling thread. Completed is subscribed before
                // ImportFile so the result is reported, and the dialog closes once ImportFile
                // returns.
                Thread t = new Thread (() => {
                    Import imp = new Import(baseModel, false, false);
                    imp.Completed += Import_Completed;
                    imp.ImportFile(Filename);
                    CloseEvent(false);
                });
                t.Start();
            }
            else {
                DisplayMessage("Path cannot be empty","Error");
                CloseEvent(false);
            }
        }

        /// <summary>
        /// On success, rm replaces baseModel and both refresh events receive the new model with a
        /// success text. On failure, the import's reason is shown under the title "Error".
        /// </summary>
        private void Import_Completed(object sender, bool result, String reason, RootModel rm = null) {
            String title = "Error";
            String message = reason;
            if (result) {
                //Replacing the Current basemodel
                baseModel = rm;
                //Refresh application view in sureLockMcc
                if (Refresh != null) {
                    Refresh(baseModel);
                }
                if (RefreshImportExportView != null) {
                    RefreshImportExportView(baseModel);
                }
                title = "Import Settings";
                message = "The file has been imported successfully";
            }
            DisplayMessage(message, title);
            var import = sender as Import;
            // Detaching the handler keeps the finished Import from holding a reference to this
            // view model.
            if (import != null) import.Completed -= Import_Completed;
        }

        #endregion Dilaog Buttons
        public string Filename {
            get { return _filename; }
            set {
                _filename = value;
                OnPropertyChanged("Filename");
            }
        }
        private RelayCommand _browse;
        public ICommand Browse
        {
            get {
                if(_browse == null) {
                    _browse = new RelayCommand(param => OnBrowse());
                }
                return _browse;
            }
        }

        private void OnBrowse() {
            // A fresh dialog is built on each Browse, limited to .settings files and opening in
            // C:\Users.
            dlg = new OpenFileDialog();
            dlg.Filter = "SureLock Settings (.settings)|*.settings";
            dlg.InitialDirectory = @"C:\Users";

            // Filename changes only when the user confirms a file; cancelling keeps the previous
            // path.
            if (dlg.ShowDialog() == true) {
                Filename = dlg.FileName;
            }
        }
    }
}
