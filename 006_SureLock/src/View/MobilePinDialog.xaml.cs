using System;
using System.Windows;
using System.Windows.Controls;
using Utility.Common;
using Utility.Logger;
using SureLockWin8.ViewModel;

namespace SureLockWin8.View
{
    /// <summary>
    /// Interaction logic for MobilePinDialog.xaml
    /// </summary>
    public partial class MobilePinDialog : BaseWindow
    {
        /// <summary>
        /// Expects a PinDialogViewModel as DataContext, because MobilePin_PasswordChanged casts it
        /// directly and throws for any other type.
        /// </summary>
        public MobilePinDialog()
        {
            InitializeComponent();
            MobilePin.Focus();
            // PinDialogViewModel closes by its Cancelled event, raised on the PIN callback's thread
            DataContextChanged += (sender, e) => (DataContext as PinDialogViewModel)?.AddCancelled((o, a) => Dispatcher.Invoke(new Action(Close)));
        }

        // PasswordBox.Password cannot be bound
        private void MobilePin_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((PinDialogViewModel)DataContext).MobilePin = MobilePin.Password;
        }
    }
}
