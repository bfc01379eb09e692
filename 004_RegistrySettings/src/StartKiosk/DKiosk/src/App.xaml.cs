/*
 * Picks a start mode from the command line. With no arguments it runs the WPF login application.
 * With GuestAuth alone it runs the guest authentication test with multi false, and with GuestAuth
 * followed by GuestAuthLang it runs the same test with multi true. Any other argument combination
 * returns without doing anything, and any exception is shown in a message box instead of being
 * rethrown.
 */
using System;
using System.Windows;

namespace App.Login
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class LoginApplication : Application
    {
        [STAThread]
        static public void Main( string[] args )
        {
            try {
                if ( args.Length == 0 ) {
                    LoginApplication app = new LoginApplication();
                    app.InitializeComponent();
                    app.Run();
                } else if ( args.Length == 1 && args[0].Equals( "GuestAuth" ) ) {
                    var multi = false;
                    AppSession._GoGuestAuthTest( multi );
                } else if ( args.Length == 2 && args[0].Equals( "GuestAuth" ) && args[1].Equals( "GuestAuthLang" ) ) {
                    var multi = true;
                    AppSession._GoGuestAuthTest( multi );
                }
            } catch ( Exception ex ) {
                MessageBox.Show( ex.Message + ex.StackTrace );
            }
            return;
        }
    }
}
