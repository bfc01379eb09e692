using System.Windows.Controls;

namespace SureLockWin8.View_UserControl
{
    public partial class MouseSchemeView : UserControl
    {
        public MouseSchemeView()
        {
            InitializeComponent();
        }
    }
}
