/*
 * Opens the licence renewal window with keyboard focus already in the RenewLicenceKey field, so a
 * key can be typed immediately.
 */
using System.Windows;
using System.Windows.Controls;

namespace SureLockWin8.View
{
    /// <summary>
    /// Interaction logic for RenewLicenseView.xaml
    /// </summary>
    public partial class RenewLicenseView : BaseWindow
    {
        public RenewLicenseView()
        {
            InitializeComponent();
            RenewLicenceKey.Focus();
        }
    }
}
