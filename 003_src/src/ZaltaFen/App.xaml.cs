/*
 * Sends a drive-unlock request from the command line to a local named-pipe WCF service. When the
 * first argument is "unlockdrive" and exactly one drive argument follows, that drive is passed to
 * UnlockDrive, which opens a new ISureLock channel and calls it once. Any other input returns
 * without doing anything.
 */
using System;
using System.Windows;
using System.ServiceModel;
using Utility.Interfaces;
namespace ZaltaFen
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        [STAThread]
        private static void Main(string[] args)
        {
            if (args != null && args.Length != 0)
            {
                // Lowercasing makes the match case-insensitive, so "UNLOCKDRIVE" also works.
                string command = args[0].ToLower();
                if (command == "unlockdrive")
                {
                    HandleUnlockDriveCommand(args);
                }
            }            
        }

        private static ISureLock GetConnection()
        {
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            System.ServiceModel.EndpointAddress address = new EndpointAddress("net.pipe://localhost/selriren/surelockapi");

            return ChannelFactory<ISureLock>.CreateChannel(binding, address);
        }

        private static void HandleUnlockDriveCommand(string[] args)
        {
            // A missing drive or extra arguments is ignored without any message.
            if (args.Length == 2)
            {
                UnlockDrive(args[1]);
            }
        }

        public static void UnlockDrive(string drive)
        {
            ISureLock cln = GetConnection();
            // Exceptions are discarded, so callers get no sign of whether the unlock succeeded.
            try
            {
                cln.UnlockDrive(drive);
            }
            catch (Exception)
            {
            }
        }
    }
}
