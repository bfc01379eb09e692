using System.Windows;
using System.Windows.Controls;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for WifiErrorView.xaml
    /// </summary>
    public partial class WifiErrorView : UserControl
    {
        public WifiErrorView()
        {
            InitializeComponent();
        }
    }
}
