/*
 * A settings view model for the wallpaper size. It keeps a working copy of the size for binding
 * and also acts as a converter that marks the matching option as checked. Ok stores the copy in
 * the root model's settings, refreshes, and then closes; Cancel only closes. Both run the handlers
 * added through AddClosed. OKCommand and CancelCommand instead raise Applied and leave the
 * response to its subscriber. Load rebinds to a root model and reads the size again.
 */
using SureLockWin8.Model;
using System;
using System.Windows.Input;
using Utility.Common;
using Utility.Enum;

namespace KioskShell
{
    public sealed class WallpaperSizeSettings : ViewModelBase, ISettingsViewModel, System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// This is a private delegate, not a public event, so subscribers must attach through
        /// AddClosed and RemoveClosed.
        /// </summary>
        private EventHandler<EventArgs> closed;

        /// <summary>
        /// Holds the value the view edits; the root model changes only when Ok runs ApplyWallSize.
        /// </summary>
        private WallpaperSize currentSize;

        private RelayCommand okCommand;

        private RelayCommand cancelCommand;

        private RelayCommand okButton;

        private RelayCommand cancelButton;

        public WallpaperSizeSettings(RootModel bll)
        {
            this.bll = bll;
            wallSize = bll.ssModel.wallSize;
        }

        public void AddClosed(EventHandler<EventArgs> handler)
        {
            closed += handler;
        }

        public void RemoveClosed(EventHandler<EventArgs> handler)
        {
            closed -= handler;
        }

        public event EventHandler<EventArgs> Applied;

        public void Load(RootModel bll)
        {
            this.bll = bll;
            wallSize = bll.ssModel.wallSize;
            NotifyWallSizeChanged();
        }

        public void NotifyWallSizeChanged()
        {
            OnPropertyChanged(() => wallSize);
        }
        public WallpaperSize wallSize
        {
            get { return currentSize; }
            set
            {
                currentSize = value;
                OnPropertyChanged(() => wallSize);
            }
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns true when the bound size equals the option passed as parameter, so only the
            // option matching the current size shows as checked. A null value throws.
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a checked option writes its parameter back. An unchecked one returns
            // Binding.DoNothing, so the size set by the newly checked option is kept.
            if (value.Equals(true))
            {
                return parameter;
            }
            return System.Windows.Data.Binding.DoNothing;
        }

        #endregion

        #region Commands

        public ICommand Ok
        {
            get
            {
                // Each command is created on first read and reused after that.
                if (okCommand == null)
                {
                    okCommand = new RelayCommand(param => this.OK(param));
                }
                return okCommand;
            }
        }

        private void ApplyWallSize()
        {
            // The size is stored and the model refreshed before closing, so close handlers run
            // after the new value is in place.
            bll.ssModel.wallSize = wallSize;
            bll.Refresh();
            RaiseClosed();
        }

        public ICommand Cancel
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(param => this.Cancel_Clicked(param));
                }
                return cancelCommand;
            }
        }

        private void CancelSettings()
        {
            RaiseClosed();
        }

        public void RaiseClosed()
        {
            if (closed != null)
            {
                // Handlers receive this view model as sender and null as event args.
                closed(this, null);
            }
        }

        public ICommand OKCommand
        {
            get
            {
                if (okButton == null)
                {
                    okButton = new RelayCommand(param => OnOkClicked());
                }
                return okButton;
            }
        }

        private void OnOkClicked()
        {
            if (Applied != null)
            {
                Applied(this, null);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (cancelButton == null)
                {
                    cancelButton = new RelayCommand(param => OnCancelClicked());
                }
                return cancelButton;
            }
        }

        private void OnCancelClicked()
        {
            if (Applied != null)
            {
                Applied(this, null);
            }
        }

        #region Handlers
        void OK(object param)
        {
            ApplyWallSize();
        }

        void Cancel_Clicked(object param)
        {
            CancelSettings();
        }

        #endregion

        #endregion
    }
}
