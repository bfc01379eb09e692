/*
 * Main picks a start mode from the command-line arguments. With no arguments it builds the WPF
 * application and runs it from the relative start page set in the constructor. One or two
 * arguments that match table strings call StartupOptions.Start with false or true. Any other
 * argument set does nothing. Exceptions are shown in a message box.
 */
using System;
using System.Windows;

namespace RegistrySettings
{
    /// <summary>
    /// Interaction logic for SettingsApp.xaml
    /// </summary>
    public partial class SettingsApp : Application
    {
        public SettingsApp()
        {
            StartupUri = new Uri(StringTable.bn(1835064986), UriKind.Relative);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        public static void Main(string[] args)
        {
            try
            {
                // InitializeComponent must run before Run so the XAML-defined resources are in
                // place when the start page loads.
                if (args.Length == 0)
                {
                    var app = new SettingsApp();
                    app.InitializeComponent();
                    app.Run();
                }
                else if (args.Length == 1 && args[0].Equals(StringTable.bn(1835064963)))
                {
                    bool option = false;
                    StartupOptions.Start(option);
                }
                else if (args.Length == 2 && args[0].Equals(StringTable.bn(1835064963))
                    && args[1].Equals(StringTable.bn(1835064983)))
                {
                    bool option = true;
                    StartupOptions.Start(option);
                }
            }
            catch (Exception ex)
            {
                // The stack trace is joined directly after the message with no separator.
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
        }
    }
}
