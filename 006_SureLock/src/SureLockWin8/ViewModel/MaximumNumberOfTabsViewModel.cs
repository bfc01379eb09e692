/*
 * Lets the user edit the maximum number of browser tabs. The value is held as text seeded from the
 * display settings model. OK writes it back only when it parses to a whole number from 1 to 8,
 * then closes. Cancel closes without touching the model. Closing hides the on-screen keyboard and
 * raises RequestClose for whoever owns the dialog.
 */
using SureLockWin8.Common;
using SureLockWin8.Interfaces;
using SureLockWin8.Model;
using System;
using System.Windows;
using System.Windows.Input;
using Utility.Common;

namespace SureLockWin8.ViewModel
{
    public class MaximumNumberOfTabsViewModel : ViewModelBase
    {
        public event EventHandler<EventArgs> RequestClose;
        private String _maximumNumberOfTabs;
        private ICommand _ok;
        private ICommand _cancel;

        public MaximumNumberOfTabsViewModel(RootModel rm)
        {
            baseModel = rm;
            // The model value is copied into the editable text here, so edits stay local until OK
            // accepts them.
            MaximumNumberOfTabs = baseModel.browserSettings.DisplaySettingsModel.NumberOfTabs.ToString();
        }

        public String MaximumNumberOfTabs
        {
            get { return _maximumNumberOfTabs; }
            set
            {
                _maximumNumberOfTabs = value;
                OnPropertyChanged("MaximumNumberOfTabs");
            }
        }

        public ICommand OK
        {
            get
            {
                if (_ok == null)
                    _ok = new RelayCommand((param) => this.OnOk());

                return _ok;
            }
        }

        private void OnOk()
        {
            try
            {
                // int.Parse throws on null, empty, non-numeric or out-of-range text such as "abc".
                // The catch turns that into the same message as the range check, so the dialog
                // stays open either way.
                var number_of_tabs = int.Parse(MaximumNumberOfTabs);
                // Accepts 1 through 8: "8" is stored and closes the dialog, while "0" or "9" shows
                // the error and keeps it open.
                if (number_of_tabs > 0 && number_of_tabs < 9)
                {
                    baseModel.browserSettings.DisplaySettingsModel.NumberOfTabs = number_of_tabs;
                    Close();
                }
                else
                {
                    MessageBox.Show("Please enter value between 1 and 8", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter value between 1 and 8", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public ICommand Cancel
        {
            get
            {
                if (_cancel == null)
                    _cancel = new RelayCommand((param) => this.OnCancel());

                return _cancel;
            }
        }

        private void OnCancel()
        {
            Close();
        }

        private void Close()
        {
            // The keyboard is hidden before RequestClose is raised, and even when nobody listens
            // for the close.
            Taskbar.HideKeyboard();
            if (RequestClose != null)
                RequestClose(this, null);
        }
    }
}
