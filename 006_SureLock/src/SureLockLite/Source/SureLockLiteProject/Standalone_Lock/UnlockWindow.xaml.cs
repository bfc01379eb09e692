/*
 * Window that centers itself near the top of the primary screen when it is created and again when
 * display settings change, and unsubscribes when it closes.
 */
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for UnlockWindow.xaml
    /// </summary>
    public sealed partial class UnlockWindow : CenteredWindowBase2
    {
        #region Constructors
        public UnlockWindow()
        {
            InitializeComponent();
            // SystemEvents is static, so this handler keeps the window referenced until
            // Window_Closing removes it.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            CenterOnScreen2();
            // Focus goes to the input box once the window has been positioned.
            InputBox.Focus();
        }
        #endregion

        #region Events
        void SystemEvents_DisplaySettingsChanged(object sender, System.EventArgs e)
        {
            CenterOnScreen2();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }
        #endregion

    }
}
