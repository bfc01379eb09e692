/*
 * Collects a mobile PIN but does not check it itself. OK hands the entered text to PinReceived
 * subscribers and leaves the dialog open. The caller reports back through UpdateRemainingAttempts,
 * which shows the remaining tries and clears the entry for another attempt. Cancel raises
 * RequestClose and then hides the keyboard.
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
    public class MobilePinDialogViewModel : ViewModelBase, IClosable
    {
        public event EventHandler<EventArgs> RequestClose;
        private String mobilePin;
        private RelayCommand _OK;
        private RelayCommand _Cancel;
        /// <summary>
        /// Starts at 3 for display. This class never decrements it and only changes it when
        /// UpdateRemainingAttempts supplies a new count.
        /// </summary>
        private int _TriesLeft = 3;
        public event PinReceivedHandler PinReceived;
        public delegate void PinReceivedHandler(string pin);

        public MobilePinDialogViewModel(RootModel rm)
        {
            baseModel = rm;
        }

        public int TriesLeft
        {
            get { return _TriesLeft; }
            set
            {
                _TriesLeft = value;
                OnPropertyChanged("TriesLeft");
            }
        }

        public String MobilePin
        {
            get { return mobilePin; }
            set
            {
                mobilePin = value;
                OnPropertyChanged("MobilePin");
            }
        }

        public ICommand OK
        {
            get
            {
                if (_OK == null)
                    _OK = new RelayCommand((param) => this.OnOK());

                return _OK;
            }
        }

        private void OnOK()
        {
            // Whitespace-only input is rejected here. Otherwise the text is passed on exactly as
            // typed, not trimmed.
            if (string.IsNullOrWhiteSpace(MobilePin))
            {
                MessageBox.Show("Please enter a pin", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // If nothing subscribes to PinReceived, OK does nothing visible.
            if (PinReceived != null)
                PinReceived(MobilePin);
        }


        public ICommand Cancel
        {
            get
            {
                if (_Cancel == null)
                    _Cancel = new RelayCommand((param) => this.CloseEvent());

                return _Cancel;
            }
        }

        public void CloseEvent()
        {
            // Unlike the other dialogs, the keyboard is hidden only when a RequestClose subscriber
            // exists, and after that subscriber has run.
            if (RequestClose != null)
            {
                RequestClose(this, null);
                Taskbar.HideKeyboard();
            }
        }

        internal void UpdateRemainingAttempts(int remainingAtempts)
        {
            TriesLeft = remainingAtempts;
            // Clearing the PIN forces the user to type a fresh value before the next OK.
            MobilePin = string.Empty;
        }
    }
}
