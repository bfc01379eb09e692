/*
 * Holds a pending wallpaper size and commits it to the root model only when the user confirms. The
 * size is copied from rootModel.ssModel on construction or SetModel. It is edited through radio
 * buttons that use this same object as their converter. The Ok command writes it back and
 * refreshes the model before raising Dismissed. Listeners reach the Dismissed and Confirmed events
 * only through the Add and Remove methods.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Globalization;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Enum;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for SelectionListView.xaml
    /// </summary>
    public sealed partial class SelectionListView : UserControl
    {
        public SelectionListView()
        {
            InitializeComponent();
        }

        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection on every change keeps items from staying highlighted. The
            // follow-up SelectionChanged that UnselectAll raises finds nothing left to clear.
            ResultsList.UnselectAll();
        }
    }

    /// <summary>
    /// View Model - Wallpaper property
    /// Actually this class implements the IValueConverter just for checking the radiobutton of the selected wallpaper size
    /// </summary>
    public sealed class WallpaperSettings : ViewModelBase, IRefreshable, IValueConverter
    {
        /// <summary>
        /// Both events are raised with null EventArgs.
        /// </summary>
        private event System.EventHandler<EventArgs> Dismissed;
        private event System.EventHandler<EventArgs> Confirmed;
        /// <summary>
        /// This is a working copy; the model is untouched until OkExecute copies it back.
        /// </summary>
        private WallpaperSize _wallSize;

        #region ICommands

        private RelayCommand _okCommand;
        private RelayCommand _okNavigateCommand;
        private RelayCommand _cancelCommand;
        private RelayCommand _cancelNavigateCommand;

        #endregion
        public WallpaperSettings(RootModel r)
        {
            rootModel = r;
            wallSize = rootModel.ssModel.wallSize;
        }

        public void AddDismissed(System.EventHandler<System.EventArgs> handler)
        {
            Dismissed += handler;
        }

        public void RemoveDismissed(System.EventHandler<System.EventArgs> handler)
        {
            Dismissed -= handler;
        }

        public void AddConfirmed(System.EventHandler<System.EventArgs> handler)
        {
            Confirmed += handler;
        }

        public void RemoveConfirmed(System.EventHandler<System.EventArgs> handler)
        {
            Confirmed -= handler;
        }

        public void SetModel(RootModel r)
        {
            // Replaces the model and reloads the size. The wallSize setter already notifies, so
            // NotifyWallSize sends a second change notice.
            rootModel = r;
            wallSize = rootModel.ssModel.wallSize;
            NotifyWallSize();
        }

        public void NotifyWallSize()
        {
            NotifyPropertyChanged(() => this.wallSize);
        }

        public WallpaperSize wallSize
        {
            get { return _wallSize; }
            set { _wallSize = value; NotifyPropertyChanged(() => this.wallSize); }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Each radio button passes its own size as ConverterParameter and is checked when the
            // bound wallSize equals that size.
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Only a button that turns checked writes its size back. Unchecking returns
            // Binding.DoNothing, so the source keeps the size set by the newly checked button.
            if (value.Equals(true))
            {
                return parameter;
            }

            return Binding.DoNothing;
        }
        #region OK, Cancel

        public ICommand Ok
        {
            get
            {
                // The command is created on first access and cached, so every binding reuses one
                // instance.
                if (_okNavigateCommand == null)
                {
                    _okNavigateCommand = new RelayCommand(param => this.OkExecute(param));
                }

                return _okNavigateCommand;
            }
        }

        private void OkExecute(object selectedItem)
        {
            // Commits the working size and refreshes the root model before dismissing, so
            // Dismissed handlers see the updated model.
            rootModel.ssModel.wallSize = wallSize;
            rootModel.Refresh();

            {
                this.Dismiss();
            }
        }


        public ICommand Cancel
        {
            get
            {
                if (_cancelNavigateCommand == null)
                {
                    _cancelNavigateCommand = new RelayCommand(param => this.CancelExecute(param));
                }

                return _cancelNavigateCommand;
            }
        }

        private void CancelExecute(object item)
        {
            {
                // Dismisses without copying wallSize, leaving the model unchanged.
                Dismiss();
            }
        }

        public void Dismiss()
        {
            // Nothing happens when no handler is attached.
            if (Dismissed != null)
                Dismissed(this, null);
        }
        #endregion

        public ICommand OKCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new RelayCommand(param => this.OKExecute());
                }

                return _okCommand;
            }
        }

        private void OKExecute()
        {
            // Only raises Confirmed; unlike Ok, it writes nothing to the model itself.
            if (Confirmed != null)
                Confirmed(this, null);
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new RelayCommand(param => this.CancelExecute());
                }

                return _cancelCommand;
            }
        }

        private void CancelExecute()
        {
            if (Confirmed != null)
                Confirmed(this, null);
        }
    }

}
