/*
 * WPF window centered horizontally on the primary screen and placed 45 units from its top when it
 * is constructed.
 */
using System.Windows;

namespace App.Views
{
    public sealed partial class TopBannerWindow : CenteredWindowBase
    {
        public TopBannerWindow()
        {
            InitializeComponent();
            double systemParameter = SystemParameters.PrimaryScreenWidth;
            // E.g. a screen width of 1920 with Width 800 gives Left 560.
            base.Left = systemParameter / 2.0 - Width / 2.0;
            base.Top = 45.0;
        }
    }
}
