using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using KioskShell;
using SureLockWin8.Model;
using SureLockWin8.SureLockApi;
using Utility.Logger;

/// <summary>
/// Auto-import (Import/Export page: Auto Import, Import From, Auto Import Interval in minutes): every interval the
/// settings are imported from the file or URL, or the Cloud ID, by SettingsImporter; the imported settings are saved
/// and the home screen is rebuilt from them.
/// </summary>
public static class AutoImportSchedule
{
    // the file or URL, or the Cloud ID, to import from now; null when no import is due
    public static string DueSource(RootModel model, DateTime now, DateTime lastImport)
    {
        if (!model.enableAutoImport || model.AutoImportInterval <= 0 || now - lastImport < TimeSpan.FromMinutes(model.AutoImportInterval))
            return null;
        string source = model.AutoImportSource == (int)Views.ImportSourceViewModel.ImportSource.Cloud ? model.AutoImportCloudId : model.AutoImportFileName;
        return string.IsNullOrWhiteSpace(source) ? null : source.Trim();
    }

    public static void Start()
    {
        if (Running.timer != null)
            return;
        Running.lastImport = DateTime.Now;
        Running.timer = new DispatcherTimer { Interval = TimeSpan.FromMinutes(1) };
        Running.timer.Tick += (sender, e) =>
        {
            // the settings the home screen shows now (it is rebuilt after each import)
            RootModel model = ((ShellViewModel)SureLockApiListener.HomeScreen.DataContext).bll;
            string source = DueSource(model, DateTime.Now, Running.lastImport);
            if (source == null)
                return;
            Running.lastImport = DateTime.Now;
            bool cloud = model.AutoImportSource == (int)Views.ImportSourceViewModel.ImportSource.Cloud;
            var importer = new SettingsImporter(model, cloud);
            importer.AddImportCompleted((s, ok, message, settings) =>
            {
                if (!ok)
                {
                    Logger.LogMessage("AutoImportSchedule: " + message);
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    AppHelpers.SaveModelToFile(settings, string.Empty, false);
                    new ActivationService(settings).CheckStoredLicense(); // the licence is not in the file: checked as at start
                    SureLockApiListener.HomeScreen.MainAppScreenActionHandler(settings);
                    WindowManager.UpdateRootAsync(settings);
                }));
            });
            // off the UI thread, as the import page runs it
            new Thread(() =>
            {
                if (cloud)
                    importer.LoadSettings(AppHelpers.FetchCloudSettings(source, model));
                else
                    importer.LoadFromPath(source);
            }).Start();
        };
        Running.timer.Start();
    }

    private static class Running
    {
        public static DispatcherTimer timer;
        public static DateTime lastImport;
    }
}
