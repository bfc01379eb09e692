/*
 * Guest test panel that reads its inputs from the login and settings views reached through
 * MainWindow2's accessors. The start button passes those values to AppSession and then opens a
 * modal exit prompt. The clear button resets login fields and switches back to the login view, and
 * a checkbox turns the sensor on or off through AppSession.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Login
{
    /// <summary>
    /// GuestTest.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class LoginPanel : UserControl
    {
        public LoginPanel()
        {
            InitializeComponent();
            this.IsVisibleChanged += _OnVisibleChanged;
        }

        private void _OnVisibleChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            if ( IsVisible ) {
                // Runs only when the panel becomes visible, so the user name is copied again on
                // each show and not on hide.
                ServerInfoText.Text = MainWindow2.GetInstance().LoginView.gridLogin_UserName_TextBox.Text;
            }
        }

        void _OnCloseButtonClick( object sender, RoutedEventArgs e )
        {
            Window.GetWindow( this ).Close();
        }

        void _OnStartButtonClick( object sender, RoutedEventArgs e )
        {
            string userName = MainWindow2.GetLoginView().gridLogin_UserName_TextBox.Text;
            string pw = MainWindow2.GetLoginView().gridLogin_Password_PasswordBox.Password;
            string url = MainWindow2.GetLoginView().gridLogin_Url_TextBox.Text;
            // IsChecked is a nullable bool, so comparing with true treats an indeterminate (null)
            // box as false.
            bool multi = MainWindow2.GetSettingsView().RememberCheckBox.IsChecked == true;
            bool full = MainWindow2.GetSettingsView().AutoLoginCheckBox.IsChecked == true;
            AppSession._SetLogin( userName, pw, url, multi, full );
            // The dialog gets the same full flag passed to _SetLogin; ShowDialog blocks until that
            // window closes.
            ExitPromptWindow s = new ExitPromptWindow( full );
            s.ShowDialog();
        }

        void _OnClearButtonClick( object sender, RoutedEventArgs e )
        {
            // Fields are cleared only when the clear checkbox is ticked, and the URL box is not
            // among them; the view switch below happens either way.
            if ( MainWindow2.GetLoginView().gridLogin_Clear_CheckBox.IsChecked == true ) {
                MainWindow2.GetLoginView().gridLogin_UserName_TextBox.Clear();
                MainWindow2.GetLoginView().gridLogin_Password_PasswordBox.Clear();
                MainWindow2.GetLoginView().gridLogin_Option_TextBox.Clear();
            }
            MainWindow2.GetSettingsView().Visibility = Visibility.Hidden;
            MainWindow2.GetLoginView().Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The flag sent to the sensor is the inverse of the check state: checking passes false and
        /// unchecking passes true.
        /// </summary>
        void _OnWorkCheck_Checked( object sender, RoutedEventArgs e )
        {
            _OnWorkCheck( false );
        }

        void _OnWorkCheck_Unchecked( object sender, RoutedEventArgs e )
        {
            _OnWorkCheck( true );
        }

        void _OnWorkCheck( bool ok )
        {
            // A false return from _SetSensor shows the MsgArduino message, and the checkbox is
            // left in its new state.
            if ( !AppSession._SetSensor( ok ) ) {
                MessageDialog.ShowMessageDetails( "MsgArduino", true );
            };
            return;
        }
    }
}
