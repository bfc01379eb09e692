/*
 * Window derived from the centring base that loads its XAML, then gives keyboard focus to
 * passwordBox, which must already exist.
 */
using System.Windows;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for PasswordPromptWindow.xaml
    /// </summary>
    public sealed partial class PasswordPromptWindow : CenteredWindowBase
    {
        public PasswordPromptWindow()
        {
            InitializeComponent();
            passwordBox.Focus();
        }
    }
}
