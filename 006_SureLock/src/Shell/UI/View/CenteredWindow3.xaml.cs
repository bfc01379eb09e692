/*
 * Places the window in the middle of the primary screen, shifted up slightly. It repeats this each
 * time Windows reports a display settings change, such as a resolution switch.
 */
using System;
using System.Windows;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for CenteredWindow3.xaml
    /// Keeps the window centered on the primary screen
    /// </summary>
    public sealed partial class CenteredWindow3 : CenteredWindowBase
    {
        public CenteredWindow3()
        {
            InitializeComponent();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler((sender, e) => CenterOnScreen4());
        }

        public void CenterOnScreen4()
        {
            double screenWidth = SystemParameters.PrimaryScreenWidth;
            double screenHeight = SystemParameters.PrimaryScreenHeight;
            Left = (screenWidth - this.Width) / 2;
            // For example, a 1920x1080 screen and a 400x300 window give Left 760 and Top 390 - 20
            // = 370.
            Top = (screenHeight - this.Height) / 2 - 20;
        }
    }
}
