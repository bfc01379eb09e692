using System.Windows;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml
    /// </summary>
    public sealed partial class SplashWindow : CenteredWindowBase
    {
        /// <summary>
        /// Centering and close-on-request come from CenteredWindowBase; content is in XAML.
        /// </summary>
        public SplashWindow()
        {
            InitializeComponent();
        }
    }
}
