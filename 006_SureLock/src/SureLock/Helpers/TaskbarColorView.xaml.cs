using System.Windows.Controls;

namespace SureLockWin8.View_UserControl
{
    public partial class TaskbarColorView : UserControl
    {
        public TaskbarColorView()
        {
            InitializeComponent();
        }
    }
}
