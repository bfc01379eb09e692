using System.Windows;
using System.Windows.Controls;

namespace SureLockWin8.View
{
    /// <summary>
    /// Interaction logic for SureLockSettingsView.xaml
    /// </summary>
    public partial class SureLockSettingsView :BaseWindow
    {
        public SureLockSettingsView()
        {
            InitializeComponent();
        }

      
    }
}
