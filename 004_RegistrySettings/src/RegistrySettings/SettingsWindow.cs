/*
 * When the settings window loads, it fills its credential and option controls from machine-wide
 * registry values, and creates the settings key with defaults if it is missing. A static field
 * keeps the most recently constructed window, so other code can reach its Credentials and Options
 * controls through the static getters. The window can be dragged with the left mouse button.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Utility;
using Start_Kiosk.Views.User_Control;
using StartKiosk;

namespace RegistrySettings
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        public SettingsWindow()
        {
            InitializeComponent();

            // The instance is set only after InitializeComponent, so the controls returned by the
            // static getters already exist.
            instance = this;

            // The registry is read on Loaded rather than in the constructor, so the child controls
            // are fully loaded before values are pushed into them.
            this.Loaded += (sender, e) =>
            {
                LoadRegistrySettings();
            };
        }

        private static SettingsWindow instance;

        public static SettingsWindow GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// There is no null check, so calling this before any SettingsWindow has been constructed
        /// throws NullReferenceException. GetOptions has the same precondition.
        /// </summary>
        public static LoginScreen GetCredentials()
        {
            return instance.Credentials;
        }

        public static OptionsPage GetOptions()
        {
            return instance.Options;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Reads the account value first, then either creates the settings key or copies its values
        /// into the controls. Any exception ends the method with only a console message, which
        /// leaves later controls at their XAML defaults.
        /// </summary>
        public void LoadRegistrySettings()
        {
            RegistryKey displayKey = null;

            var prefixText = "";
            object passwordValue = null;
            object commandValue = null;
            try
            {
                // This is opened read-only through the 64-bit registry view. The CreateSubKey call
                // below uses the default view.
                displayKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                                        .OpenSubKey(StringTable.bn(1835064846));
                // CreateSubKey opens the key, or creates it if it does not exist. The value
                // defaults to an empty string, so ToString never sees null.
                var accountKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(StringTable.bn(1835064939));
                var isAdmin = accountKey.GetValue(StringTable.bn(1835065259), string.Empty).ToString();
                accountKey.Close();

                // Only two exact, case-sensitive strings change OptionCheckBox. Any other value,
                // including empty, leaves its XAML state unchanged.
                if (isAdmin.Equals(StringTable.bn(1835065290)))
                {
                    this.Options.OptionCheckBox.IsChecked = false;
                }
                else if (isAdmin.Equals(StringTable.bn(1835065298)))
                {
                    this.Options.OptionCheckBox.IsChecked = true;
                }

                // On first run, defaults are written but the controls are not filled in. They keep
                // their XAML values until the next load.
                if (displayKey == null)
                {
                    var newKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                                            .CreateSubKey(StringTable.bn(1835064846));

                    newKey.SetValue(StringTable.bn(1835064460), string.Empty);
                    newKey.SetValue(StringTable.bn(1835064919), string.Empty);
                    newKey.SetValue(StringTable.bn(1835064920), StringTable.bn(1835064894));
                    newKey.SetValue(StringTable.bn(1835064878), StringTable.bn(1835063929));
                    newKey.Flush();
                    newKey.Close();
                }
                else
                {
                    var prefixValue = displayKey.GetValue(StringTable.bn(1835064460), string.Empty);
                    if (prefixValue != (object)"")
                    {
                        prefixText = prefixValue.ToString();

                        this.Credentials.username.Text = prefixText;
                    }

                    var storedPassword = displayKey.GetValue(StringTable.bn(1835064919), string.Empty);
                    if (storedPassword != (object)"")
                    {
                        passwordValue = storedPassword;
                        // If decryption throws, the stored text is shown unchanged as the
                        // password.
                        try
                        {
                            this.Credentials.password.Password = PasswordCrypto.Crypt(passwordValue.ToString(), true);
                        }
                        catch (Exception)
                        {
                            this.Credentials.password.Password = passwordValue.ToString();
                        }
                    }

                    var reg_dbcmd = displayKey.GetValue(StringTable.bn(1835064878));
                    // A missing value leaves StartOptionCheckBox untouched. Any present value sets
                    // it either way, using a case-insensitive comparison.
                    if (reg_dbcmd != null)
                    {
                        commandValue = reg_dbcmd;
                        if (reg_dbcmd.ToString().Equals(StringTable.bn(1835064206), StringComparison.InvariantCultureIgnoreCase))
                        {
                            this.Options.StartOptionCheckBox.IsChecked = true;
                        }
                        else
                        {
                            this.Options.StartOptionCheckBox.IsChecked = false;
                        }
                    }

                    // For example, a stored "Server01" is lowered to "server01". It differs from
                    // the table string and from the machine name, so the box shows "SERVER01". An
                    // empty value or the local machine name shows Environment.MachineName.
                    var dbserver = displayKey.GetValue(StringTable.bn(1835064920), string.Empty).ToString().ToLower();
                    if (dbserver.ToString().Equals(StringTable.bn(1835064894)) || string.IsNullOrEmpty(dbserver.ToString()) || dbserver.Equals(System.Environment.MachineName.ToLower()))
                    {
                        this.Credentials.domainTextBox.Text = Environment.MachineName;
                    }
                    else
                    {
                        this.Credentials.domainTextBox.Text = dbserver.ToUpper();
                    }

                    displayKey.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
