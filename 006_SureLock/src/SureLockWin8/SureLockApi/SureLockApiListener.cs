using System;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using KioskShell;
using SureLockWin8.Model;
using Utility.Interfaces;
using Utility.Logger;

namespace SureLockWin8.SureLockApi
{
    /// <summary>
    /// Serves ISureLock (SureLockAPI.exe, DriveUnlocker.exe) at net.pipe://localhost/selriren/surelockapi from the
    /// home screen's start until SureLock exits.
    /// </summary>
    public static class SureLockApiListener
    {
        private static ServiceHost host;

        public static void InitListener()
        {
            if (host != null)
                return;
            try
            {
                host = new ServiceHost(new SureLockApiService(Application.Current.Dispatcher, RunningModel, string.Empty));
                host.AddServiceEndpoint(typeof(ISureLock), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), "net.pipe://localhost/selriren/surelockapi");
                host.Open();
                Application.Current.Exit += (sender, e) => host.Close();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// The settings that the home screen shows (its window's ShellViewModel); read on the UI thread.
        /// </summary>
        internal static MainWindow HomeScreen
        {
            get { return Application.Current.Windows.OfType<MainWindow>().First(); }
        }

        internal static RootModel RunningModel()
        {
            return ((ShellViewModel)HomeScreen.DataContext).bll;
        }
    }
}
