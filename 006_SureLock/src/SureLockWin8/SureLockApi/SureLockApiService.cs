using System;
using System.IO;
using System.ServiceModel;
using System.Windows.Threading;
using BitlockerUtility;
using SureLockWin8.Model;
using Utility.Enum;
using Utility.Interfaces;
using Utility.Logger;
using Views;

namespace SureLockWin8.SureLockApi
{
    /// <summary>
    /// ISureLock: each operation runs the SureLock code that does its job, on SureLock's UI thread (the dispatcher
    /// given; none runs it on the caller's thread), with the settings that the home screen shows.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false)]
    public sealed class SureLockApiService : ISureLock
    {
        private readonly Dispatcher dispatcher;
        private readonly Func<RootModel> runningModel;
        private readonly string settingsPath;

        /// <param name="settingsPath">the settings file ("" for SureLock.settings beside SureLock.exe)</param>
        public SureLockApiService(Dispatcher dispatcher, Func<RootModel> runningModel, string settingsPath)
        {
            this.dispatcher = dispatcher;
            this.runningModel = runningModel;
            this.settingsPath = settingsPath;
        }

        private T OnUiThread<T>(Func<RootModel, T> call)
        {
            Func<T> run = () => call(runningModel());
            return dispatcher == null ? run() : (T)dispatcher.Invoke((Delegate)run);
        }

        /// <summary>
        /// SureLockAPI Exit: the exit prompt's exit when the admin password is right.
        /// </summary>
        public void Exit(string password, RebootType rebootType)
        {
            OnUiThread(model => new LockdownViewModel(model).Exit(password, rebootType));
        }

        /// <summary>
        /// SureLockAPI Refresh: reloads the settings file and rebuilds the home screen from it.
        /// </summary>
        public void RefreshHomeScreen()
        {
            OnUiThread(model =>
            {
                RootModel loaded = SettingsLoader.LoadSettings(AppHelpers.ResolveSettingsPath(settingsPath));
                new ActivationService(loaded).CheckStoredLicense(); // the licence is not in the file: checked as at start
                SureLockApiListener.HomeScreen.MainAppScreenActionHandler(loaded);
                return true;
            });
        }

        /// <summary>
        /// SureLockAPI ResetPassword, as SureLock.exe ResetPassword does it.
        /// </summary>
        public string ResetPassword(string passcode, string newPassword)
        {
            return OnUiThread(model =>
            {
                string answer = PasscodeVerbs.ResetPassword(model, passcode, newPassword);
                AppHelpers.SaveModelToFile(model, settingsPath, false);
                return answer;
            });
        }

        /// <summary>
        /// SureLockAPI GetPasscode, as SureLock.exe GetPasscode does it.
        /// </summary>
        public string GetResetPasscode(string code)
        {
            return OnUiThread(model => PasscodeVerbs.GetPasscode(model, code));
        }

        /// <summary>
        /// DriveUnlocker: the BitLocker unlock dialog for the drive ("E", "E:" or "E:\" as Explorer gives it).
        /// </summary>
        public void UnlockDrive(string drive)
        {
            OnUiThread(model =>
            {
                var unlock = new BitlockerUnlockViewModel(new Bitlocker { DriverLetter = drive.TrimEnd('\\', ':') + ":" });
                new BitlockerUnlockWindow { DataContext = unlock }.Show();
                return true;
            });
        }

        /// <summary>
        /// SureLockAPI SureLockAnalytics 0 | 1 key: turns analytics off, or on with the secret key; saves the settings.
        /// </summary>
        public void SureLockAnalytics(bool enable, string secretKey)
        {
            OnUiThread(model =>
            {
                model.ssModel.AnalyticsModel.EnableAnalytics = enable;
                if (enable)
                    model.ssModel.AnalyticsModel.AnalyticsSecretKey = secretKey;
                AppHelpers.SaveModelToFile(model, settingsPath, false);
                return true;
            });
        }

        /// <summary>
        /// SureLockAPI SureLockAnalytics 2: exports the analytics to a file in SureLock's data folder and hands it, with
        /// the secret key, to the device agent's analytics service.
        /// </summary>
        public void ExportSureLockAnalytics()
        {
            OnUiThread(model =>
            {
                string path = Path.Combine(Logger.GetProgramDataFolder(), "SureLockAnalytics.txt");
                if (AnalyticsExporter.ExportPasswordFile(model, path))
                    Pipe.Pipe.SendAnalyticsRequest(path, model.ssModel.AnalyticsModel.AnalyticsSecretKey);
                return true;
            });
        }

        /// <summary>
        /// SureLockAPI NetworkSettings 0: the network settings window that the taskbar opens.
        /// </summary>
        public void OpenNetworkSettings()
        {
            OnUiThread(model =>
            {
                NetworkSettingsLauncher.ShowSettings(model);
                return true;
            });
        }
    }
}
