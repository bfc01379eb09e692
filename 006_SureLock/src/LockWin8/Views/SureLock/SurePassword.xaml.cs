/*
 * Keeps a window horizontally centered on the primary screen with its top at 10% of the screen
 * height. It repositions on load and on every display-settings change.
 */
using System.Windows;
using Microsoft.Win32;

namespace Views
{
    public partial class PasswordWindow3
    {
        public PasswordWindow3()
        {
            InitializeComponent();

            Loaded += OnLoaded;
            SystemEvents.DisplaySettingsChanged += (e, x) => Reposition();
        }

        private void OnLoaded(object e, RoutedEventArgs x)
        {
            Reposition();
        }

        private void Reposition()
        {
            var screenHeight = SystemParameters.PrimaryScreenHeight;
            Top = screenHeight * 0.1;

            var screenWidth = SystemParameters.PrimaryScreenWidth;
            // Uses the current Width: a width of 400 on a 1366 screen gives Left 483.
            Left = (screenWidth - Width) / 2;
        }
    }
}
