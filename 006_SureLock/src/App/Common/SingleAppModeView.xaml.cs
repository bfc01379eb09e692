using System.Windows.Controls;

namespace SureLockWin8.View_UserControl
{
    public partial class SingleAppModeView : UserControl
    {
        public SingleAppModeView()
        {
            InitializeComponent();
        }
    }
}
