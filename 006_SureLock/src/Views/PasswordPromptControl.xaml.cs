/*
 * Code-behind for a password prompt control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Views
{
    public sealed partial class PasswordPromptControl : UserControl
    {
        public PasswordPromptControl()
        {
            InitializeComponent();
        }
    }
}
