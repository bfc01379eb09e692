using System.Windows.Controls;

namespace Views
{
    public partial class ExitPromptView : UserControl
    {
        public ExitPromptView()
        {
            InitializeComponent();
        }
    }
}
