/*
 * WPF window centered horizontally and placed a tenth of the way down the primary screen,
 * repositioned on load and again whenever display settings change.
 */
using System;
using System.Windows;

namespace App.Views
{
    public sealed partial class LoginWindow : CenteredWindowBase
    {
        public LoginWindow()
        {
            InitializeComponent();
            Loaded += delegate(object e, RoutedEventArgs x)
            {
                PositionWindow();
            };
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += delegate(object e, EventArgs x)
            {
                PositionWindow();
            };
        }

        private void PositionWindow()
        {
            // E.g. a screen 1080 units high gives Top 108, and a width of 1920 with Width 600
            // gives Left 660.
            Top = SystemParameters.PrimaryScreenHeight * 0.1;
            Left = (SystemParameters.PrimaryScreenWidth - Width) / 2.0;
        }
    }
}
