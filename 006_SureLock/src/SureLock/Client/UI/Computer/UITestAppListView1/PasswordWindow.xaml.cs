/*
 * Shows a centered password window with focus placed on its input.
 */
namespace App.Views
{
    public sealed partial class PasswordWindow : CenteredWindowBase
    {
        public PasswordWindow()
        {
            InitializeComponent();
            PasswordInput.Focus();
        }
    }
}
