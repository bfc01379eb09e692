/*
 * Code-behind for the login panel, which either checks an existing account or creates a new local
 * one. The two radio handlers switch the same fields between these modes. The action button then
 * routes to UserManagement: existing credentials must validate and belong to an administrator, and
 * new ones are checked locally first, then created on a worker thread. On success
 * showStartKioskScreen swaps the main window's Credentials panel for its Options panel. Failures
 * and messages go through CustomDialog.
 */
using Start_Kiosk.Code;
using Start_Kiosk.Code.File_Operations;
using RegistrySettings;
using Start_Kiosk.Code.Model;
using Start_Kiosk.Views.User_Control;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Utility.Logger;
using static Start_Kiosk.Code.UserManagement;

namespace Start_Kiosk.Views.User_Control
{
    /// <summary>
    /// Interaction logic for LoginScreen.xaml
    /// </summary>
    public partial class LoginScreen : UserControl
    {
        public LoginScreen()
        {
            InitializeComponent();            
        }

        private void ExistingAccount_Checked(object sender, RoutedEventArgs e)
        {
            // The guard skips the body while any of these elements is still null, as can happen if
            // the event fires before the XAML tree is fully built.
            if (domain != null && verifyPassword != null && domainTextBox != null && ValidateButtonText != null)
            {
                this.domain.Text = "Domain";
                this.verifyPassword.Visibility = Visibility.Hidden;
                this.domainTextBox.Visibility = Visibility.Visible;
                this.ValidateButtonText.Text = "Validate";
                // Switching back to an existing account reloads the registry-backed settings on
                // the shared settings window.
                SettingsWindow.GetInstance().LoadRegistrySettings();
            }
        }

        private void NewAccount_Checked(object sender, RoutedEventArgs e)
        {
            // Inlines are rebuilt rather than Text being set, so the asterisk can be drawn in red;
            // setting Text in the other handler replaces them again.
            this.domain.Inlines.Clear();
            this.domain.Inlines.Add(new Run("Confirm Password "));
            this.domain.Inlines.Add(new Run("*") { Foreground = Brushes.Red });
            this.verifyPassword.Visibility = Visibility.Visible;
            this.domainTextBox.Visibility = Visibility.Hidden;
            this.ValidateButtonText.Text = "Create User";
            // All inputs are cleared so nothing typed in the other mode carries over.
            this.username.Clear();
            this.verifyPassword.Clear();
            this.domainTextBox.Clear();
            this.password.Clear();
        }

        /*
         * This method validates the existing account
         */
        private void ValidateCredentials_Click(object sender, RoutedEventArgs e)
        {
            
            Logger.LogMessage("****ValidateCredentials****");
            if (ExistingAccount.IsChecked == true)
            {
                // Only user name and password are required here; the domain box may stay empty.
                if (!username.Text.Equals(string.Empty) && !password.Password.Equals(string.Empty))
                {
                    // The && short-circuits, so the admin check reads UserManagement.hToken only
                    // after ValidateCredentials has returned true.
                    if (UserManagement.ValidateCredentials(username.Text, password.Password, domainTextBox.Text) && UserManagement.CheckIfUserIsAdmin(UserManagement.hToken))
                    {
                        Logger.LogMessage("****ValidateCredentials successfull****");
                        // A valid admin login moves on only if SureLock is found installed.
                        if (SureLockSettings.IsSureLockInstalled())
                        {
                            this.showStartKioskScreen();
                        }
                        else
                        {
                            MessageBox.Show("Please install SureLock", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    else
                    {
                        // The parameterless dialog shows whatever text its XAML defines.
                        CustomDialog.ShowCustomDialog();
                    }
                }
                else
                {
                    CustomDialog.Show("Please Enter the User Name and Password");
                }
            }
            else
            {
                ResponseModel result = this.validateInputFields(username.Text, password.Password, verifyPassword.Password);
                if (result.Result)
                {
                    // The loading screen appears before the worker starts, and each outcome of the
                    // worker hides it again.
                    this.loadingScreen.Visibility = Visibility.Visible;
                    this.loadingScreen.IsActive = true;
                    CreateNewAccount(username.Text, password.Password, verifyPassword.Password);
                }
                else
                {
                    CustomDialog.Show(result.Message);
                }
            }
        }

        /*
         * This method creates a new account asynchronously
         */
        private void CreateNewAccount(string newUsername, string newPassword, string newVerifyPassword)
        {
            // The account is created off the UI thread. Every change to the controls is sent back
            // through Dispatcher.BeginInvoke, since WPF elements may only be touched on the thread
            // that owns them.
            Thread t = new Thread(() =>
            {

                try
                {
                    ResponseModel resultResponseModel = UserManagement.CreateLocalWindowsAccount(newUsername, newPassword, newUsername, null);
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.loadingScreen.Visibility = Visibility.Collapsed;
                        this.loadingScreen.IsActive = false;
                        // Result doubles as the dialog flag, so a failed creation gets the "Error:
                        // " label and a successful one shows the plain message.
                        CustomDialog.Show(resultResponseModel.Message, resultResponseModel.Result);
                        if (resultResponseModel.Result)
                        {
                            this.showStartKioskScreen();
                        }
                    }));
                }
                catch (Exception ex)
                {
                    Logger.LogMessage(ex.ToString());
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.loadingScreen.Visibility = Visibility.Collapsed;
                        this.loadingScreen.IsActive = false;
                        // Passing false shows the exception text behind the "Error: " label.
                        CustomDialog.Show(ex.Message, false);
                    }));
                }
            });
            t.Start();
        }


        /*
        * This method validates the input fields and displays the error message as per the condition
        */
        private ResponseModel validateInputFields(string newUserName, string newPassword, string verifyPassword)
        {
            // Any empty field gives the mandatory-field message first; for example "a", "x", "y"
            // passes this check but then fails on "x" not equal to "y".
            if (!newUserName.Equals(string.Empty) && !newPassword.Equals(string.Empty) && !verifyPassword.Equals(string.Empty))
            {
                if (newPassword.Equals(verifyPassword))
                {
                    return new ResponseModel(string.Empty, true);
                }
                else
                {
                    return new ResponseModel("The passwords you entered did not match.", false);
                }
            }
            else
            {
                return new ResponseModel("Please fill in all mandatory fields.", false);
            }
        }


        internal void showStartKioskScreen()
        {
            SettingsWindow mainWindow = Application.Current.MainWindow as SettingsWindow;
            // The login panel is hidden and the options panel shown within the same main window.
            mainWindow.Credentials.Visibility = Visibility.Hidden;
            mainWindow.Options.Visibility = Visibility.Visible;
        }


        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes whichever window hosts this control.
            Window.GetWindow(this).Close();
        }

        private void Username_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts the on-screen touch keyboard from its fixed path, then focuses the user name
            // box with the caret at the end of any existing text.
            System.Diagnostics.Process.Start("C:\\Program Files\\Common Files\\microsoft shared\\ink\\TabTip.exe");
            username.Focus();
            username.SelectionStart = username.Text.Length;
        }
    }
}
