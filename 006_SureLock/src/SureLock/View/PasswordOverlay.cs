/*
 * Builds the password prompt dialog and puts keyboard focus in its password box.
 */
namespace KioskShell
{
    public sealed partial class PasswordPromptControl : DialogBase
    {
        public PasswordPromptControl()
        {
            InitializeComponent();
            passwordBox.Focus();
        }
    }
}
