/*
 * Forwards a drive-unlock request from the command line to a local WCF service over a named pipe.
 * Main checks that the first argument matches a fixed token. ParseForService then takes the drive
 * letter from the second argument. UnlockDriveByName gets a channel from GetService and calls
 * UnlockDrive on it.
 */
using System;
using System.Windows;
using System.ServiceModel;
using Utility.Interfaces;

namespace DriveUnlocker
{
    /// <summary>
    /// Interaction logic for UnlockerApplication.xaml
    /// </summary>
    public sealed partial class UnlockerApplication : Application
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args != null && args.Length > 0)
            {
                // Only the argument is lowercased, so the token matches whatever letter case it
                // was typed in.
                if (args[0].ToLower() == "74ee576f-66fa-4dbf-bf9f-110477a4f57d")
                {
                    ParseForService(args);
                }
            }
        }

        private static ISureLock GetService()
        {
            ISureLock channel;
            NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            EndpointAddress endpointAddress = new EndpointAddress("net.pipe://localhost/SureLockService");
            channel = ChannelFactory<ISureLock>.CreateChannel(binding, endpointAddress);
                
            return channel;
        }

        private static void ParseForService(string[] args)
        {
            string DriveLetter;

            // With any count other than exactly two arguments, the token and a drive letter,
            // nothing is sent.
            if (args.Length == 2)
            {
                DriveLetter = args[1];
                UnlockDriveByName(DriveLetter);
            }
        }

        public static void UnlockDriveByName(string DriveLetter)
        {
            ISureLock SureLockManager = GetService();
            // Any exception from the call, including a failure to reach the pipe, is caught and
            // dropped, so the process exits without reporting it.
            try
            {
                SureLockManager.UnlockDrive(DriveLetter)  ;
            }
            catch (System.Exception)
            {
            }
        }

    }
}
