/*
 * Login page that focuses the password box after building its components.
 */
using System.Windows;
using System.Windows.Controls;

namespace App
{
    public sealed partial class LoginPage : PageBase
    {
        public LoginPage()
        {
            InitializeComponent();
            passwordInput.Focus();
        }
    }
}
