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
        public MobilePinDialog()
        {
            InitializeComponent();
            MobilePin.Focus();
        }
    }
}
