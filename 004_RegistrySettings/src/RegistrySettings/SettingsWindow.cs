using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Utility;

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

            instance = this;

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

        public static CredentialsPanel GetCredentials()
        {
            return instance.Credentials;
        }

        public static OptionsPanel GetOptions()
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

        public void LoadRegistrySettings()
        {
            RegistryKey displayKey = null;

            var prefixText = "";
            object passwordValue = null;
            object commandValue = null;
            try
            {
                displayKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                                        .OpenSubKey(StringTable.bn(1835064846));
                var accountKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(StringTable.bn(1835064939));
                var isAdmin = accountKey.GetValue(StringTable.bn(1835065259)).ToString();
                accountKey.Close();

                if (isAdmin.Equals(StringTable.bn(1835065290)))
                {
                    this.Options.radAdmin.IsChecked = false;
                }
                else if (isAdmin.Equals(StringTable.bn(1835065298)))
                {
                    this.Options.radAdmin.IsChecked = true;
                }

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
                    var prefixValue = displayKey.GetValue(StringTable.bn(1835064460));
                    if (prefixValue != (object)"")
                    {
                        prefixText = prefixValue.ToString();

                        this.Credentials.tbDBPrefix.Text = prefixText;
                    }

                    var storedPassword = displayKey.GetValue(StringTable.bn(1835064919));
                    if (storedPassword != (object)"")
                    {
                        passwordValue = storedPassword;
                        try
                        {
                            this.Credentials.txtPasswordBoxForDB.Password = PasswordCrypto.dg(passwordValue.ToString(), true);
                        }
                        catch (Exception)
                        {
                            this.Credentials.txtPasswordBoxForDB.Password = passwordValue.ToString();
                        }
                    }

                    var reg_dbcmd = displayKey.GetValue(StringTable.bn(1835064878));
                    if (reg_dbcmd != null)
                    {
                        commandValue = reg_dbcmd;
                        if (reg_dbcmd.ToString().Equals(StringTable.bn(1835064206), StringComparison.InvariantCultureIgnoreCase))
                        {
                            this.Options.radDBcmd.IsChecked = true;
                        }
                        else
                        {
                            this.Options.radDBcmd.IsChecked = false;
                        }
                    }

                    var dbserver = displayKey.GetValue(StringTable.bn(1835064920)).ToString().ToLower();
                    if (dbserver.ToString().Equals(StringTable.bn(1835064894)) || string.IsNullOrEmpty(dbserver.ToString()) || dbserver.Equals(System.Environment.MachineName.ToLower()))
                    {
                        this.Credentials.txtDBHost.Text = Environment.MachineName;
                    }
                    else
                    {
                        this.Credentials.txtDBHost.Text = dbserver.ToUpper();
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
