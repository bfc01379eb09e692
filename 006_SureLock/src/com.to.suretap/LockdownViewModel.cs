/*
 * Backs the prompt for leaving lockdown. No only raises the completed event. Yes and Exit (after a
 * password check) run ShutDownSystem. ShutDownSystem raises the event, saves the model, and
 * rewrites registry values. It may show a wait dialog while a worker thread runs a script, then
 * resets input and power settings, stops processes through taskkill, and finally logs off or shuts
 * down. Both handler lists are updated lock-free by compare-and-swap loops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Logger;
using Views;

public sealed class LockdownViewModel : ViewModelBase, IViewModel
{
    public LockdownViewModel(RootModel model)
    {
        rootModel = model;
    }

    /// <summary>
    /// Handler list for AddClosingHandler and RemoveClosingHandler.
    /// </summary>
    private EventHandler<EventArgs> m_LaunchWindowsLockdownEvent;

    /// <summary>
    /// Combines with a snapshot and stores the result only if the field still holds that snapshot;
    /// otherwise it retries, so concurrent adds never lose a handler.
    /// </summary>
    public void AddClosingHandler(EventHandler<EventArgs> value)
    {
        EventHandler<EventArgs> handler2;
        EventHandler<EventArgs> current = this.m_LaunchWindowsLockdownEvent;
        do
        {
            handler2 = current;
            EventHandler<EventArgs> handler3 = (EventHandler<EventArgs>) Delegate.Combine(handler2, value);
            current = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.m_LaunchWindowsLockdownEvent, handler3, handler2);
        }
        while (current != handler2);
    }

    /// <summary>
    /// Delegate.Remove drops the last matching entry; an unregistered handler leaves the list
    /// unchanged, and removing the only one leaves null.
    /// </summary>
    public void RemoveClosingHandler(EventHandler<EventArgs> value)
    {
        EventHandler<EventArgs> handler2;
        EventHandler<EventArgs> current = this.m_LaunchWindowsLockdownEvent;
        do
        {
            handler2 = current;
            EventHandler<EventArgs> handler3 = (EventHandler<EventArgs>) Delegate.Remove(handler2, value);
            current = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.m_LaunchWindowsLockdownEvent, handler3, handler2);
        }
        while (current != handler2);
    }

    /// <summary>
    /// Handler list raised by RaiseCompleted.
    /// </summary>
    private EventHandler<EventArgs> m_LaunchWindowsLockdownPreCloseEvent;

    public void AddCompletedHandler(EventHandler<EventArgs> value)
    {
        EventHandler<EventArgs> handler2;
        EventHandler<EventArgs> current = this.m_LaunchWindowsLockdownPreCloseEvent;
        do
        {
            handler2 = current;
            EventHandler<EventArgs> handler3 = (EventHandler<EventArgs>) Delegate.Combine(handler2, value);
            current = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.m_LaunchWindowsLockdownPreCloseEvent, handler3, handler2);
        }
        while (current != handler2);
    }

    public void RemoveCompletedHandler(EventHandler<EventArgs> value)
    {
        EventHandler<EventArgs> handler2;
        EventHandler<EventArgs> current = this.m_LaunchWindowsLockdownPreCloseEvent;
        do
        {
            handler2 = current;
            EventHandler<EventArgs> handler3 = (EventHandler<EventArgs>) Delegate.Remove(handler2, value);
            current = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.m_LaunchWindowsLockdownPreCloseEvent, handler3, handler2);
        }
        while (current != handler2);
    }

    private RelayCommand m_CloseApp;
    private RelayCommand m_LaunchWindowsUpdate;

    /// <summary>
    /// Only raises the completed event; no registry change, log off or shutdown follows.
    /// </summary>
    public ICommand No
    {
        get
        {
            if (this.m_CloseApp == null)
            {
                this.m_CloseApp = new RelayCommand(e => this.OnCloseApp(e));
            }
            return this.m_CloseApp;
        }
    }

    /// <summary>
    /// Runs ShutDownSystem(false), so the session logs off rather than shutting down.
    /// </summary>
    public ICommand Yes
    {
        get
        {
            if (this.m_LaunchWindowsUpdate == null)
            {
                this.m_LaunchWindowsUpdate = new RelayCommand(e => this.OnConfirmed());
            }
            return this.m_LaunchWindowsUpdate;
        }
    }

    /// <summary>
    /// Stops the auto updater service if it is running and writes the post-update value of the last check into the registry.
    /// </summary>
    public void DisableLockdownService()
    {
        try
        {
            ServiceController SLUpdaterService;
            // If the service is not installed, reading Status throws; the catch logs it and the
            // registry write below is skipped too. Stop is requested without waiting for the
            // stopped state.
            if ((SLUpdaterService = new ServiceController(ApplicationConstants.SURELOCK_AUTOUPDATER_SERVICE)) != null && SLUpdaterService.Status == ServiceControllerStatus.Running)
            {
                SLUpdaterService.Stop();
            }

            RegistryKey _SLUpdater;
            if ((_SLUpdater = Registry.LocalMachine.OpenSubKey(ApplicationConstants.AUTOUPDATER_REGKEY1, true)) != null)
            {
                _SLUpdater.SetValue(ApplicationConstants.REGVALUE_AUTOUPDATER_LASTCHECK, ApplicationConstants.REGVALUE_AUTOUPDATER_LASTCHECK_POSTUPDATE, RegistryValueKind.DWord);
                _SLUpdater.Flush();
                _SLUpdater.Close();
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    /// <summary>
    /// Returns false only when the 64-bit Run key holds a SURELOCK value whose text equals
    /// ApplicationConstants.FALSE; a missing key or value gives true. The SureTap writes below
    /// happen either way.
    /// </summary>
    public static bool ApplyRegistryPolicy()
    {
        var status = true;
        var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        var baseKey = key.OpenSubKey(ApplicationConstants.RUNKEY);
        if (baseKey != null)
        {
            var surelock = baseKey.GetValue(ApplicationConstants.SURELOCK);
            if (surelock != null)
            {
                if (surelock.ToString().Equals(ApplicationConstants.FALSE))
                    status = false;
            }
            baseKey.Close();
        }
        key.Close();

        var baseKeyLM = Registry.LocalMachine.CreateSubKey(ApplicationConstants.SURETAP_LM_SUBKEY);
        // Passing false makes deletion of an absent value a no-op instead of an exception.
        baseKeyLM.DeleteValue(ApplicationConstants.ALT_RESTART_CONFIG_PATH, false);
        baseKeyLM.DeleteValue(ApplicationConstants.RESTART_CONFIG_PATH, false);
        baseKeyLM.DeleteValue(ApplicationConstants.WINDOWS_REBOOTKEYNAME, false);
        baseKeyLM.SetValue(ApplicationConstants.WINDOWS_REBOOTKEYTYPE, ApplicationConstants.WINDOWS_REBOOTKEYVALUE);
        baseKeyLM.SetValue(ApplicationConstants.RUNSURETAP, ApplicationConstants.FALSE);
        baseKeyLM.SetValue(ApplicationConstants.RUNSURETAPKEY, 1, RegistryValueKind.DWord);
        // Runs before this key is flushed; it catches and logs its own exceptions.
        RemoveShellRegistrations();
        baseKeyLM.Flush();
        baseKeyLM.Close();

        var baseKeySw = Registry.LocalMachine.CreateSubKey(ApplicationConstants.SW_LM_SUBKEY_VERS_64);
        baseKeySw.DeleteValue(ApplicationConstants.PROTECTED_WINDOW_UTILITY, false);
        baseKeySw.Close();
        return status;
    }

    /// <summary>
    /// The nine removals each catch separately, so one failure doesn't stop the rest; in the block
    /// below, the first exception skips every later step.
    /// </summary>
    private static void RemoveShellRegistrations()
    {
        RemoveShellValue(StringTable.rq(-586891430));
        RemoveShellValue(StringTable.rq(-586891413));
        RemoveShellValue(StringTable.rq(-586891399));
        RemoveShellValue(StringTable.rq(-586891392));
        RemoveShellValue(StringTable.rq(-586891352));
        RemoveShellValue(StringTable.rq(-586891335));
        RemoveShellValue(StringTable.rq(-586887375));
        RemoveShellValue(StringTable.rq(-586891322));
        RemoveShellValue(StringTable.rq(-586891305));
        try
        {
            Registry.SetValue(StringTable.rq(-586888968), string.Empty, StringTable.rq(-586888822));
            RegistryKey classesKey;
            using (RegistryKey machineKey = Registry.LocalMachine.OpenSubKey(StringTable.rq(-586891295), true))
            {
                if (machineKey != null)
                {
                    machineKey.DeleteSubKeyTree(StringTable.rq(-586891738));
                    // Deleting and recreating leaves an empty subkey; if the subkey is absent,
                    // DeleteSubKeyTree throws and the classes-root deletion below is skipped.
                    machineKey.CreateSubKey(StringTable.rq(-586891738));
                    machineKey.Flush();
                }
            }
            classesKey = Registry.ClassesRoot.OpenSubKey(StringTable.rq(-586887389), true);
            if (classesKey != null)
            {
                classesKey.DeleteSubKeyTree(StringTable.rq(-586887404));
                classesKey.Flush();
                classesKey.Close();
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    private static void RemoveShellValue(string subKeyName)
    {
        try
        {
            // A missing parent key, or a missing value to delete, ends in an exception that is
            // logged here.
            using (RegistryKey classesKey = Registry.ClassesRoot.OpenSubKey(StringTable.rq(-586887389), true))
            using (RegistryKey subKey = classesKey.OpenSubKey(subKeyName, true))
            {
                if (subKey != null)
                {
                    subKey.DeleteValue(StringTable.rq(-586888855));
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    /// <summary>
    /// The event goes out first, so listeners react before any registry or process change. When
    /// ApplyRegistryPolicy returns false, the modal dialog blocks this thread until the worker's
    /// StartWatchdog closes it.
    /// </summary>
    public void ShutDownSystem(bool shutdown)
    {
        RaiseCompleted();
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);

        if (ApplyRegistryPolicy() == false)
        {
            Thread thread = new Thread(StartWatchdog);
            thread.Start();
            ShowWaitDialog();
        }

        // These calls restore keyboard, lock-workstation, sleep and display behaviour before the
        // session ends.
        DriverCom.ClearKeyboardEntries();
        Utility.Utils.DisableLockWorkstation(false);
        SleepSettingsViewModel sleepSettings = new SleepSettingsViewModel();
        sleepSettings.ResetPowerPolicies();
        NativeMethods.ClearDisplayRequired();
        NativeMethods.SetSystemRequired(false);

        var processForExplorer = new ProcessStartInfo
        {
            FileName = ApplicationConstants.TASKKILL,
            Arguments = ApplicationConstants.TASKKILL_ARGS,
            CreateNoWindow = true,
            UseShellExecute = false
        };
        // Started without waiting; the log off or shutdown below proceeds at once.
        Process.Start(processForExplorer);

        if (shutdown)
        {
            var p = new ProcessStartInfo
            {
                FileName = ApplicationConstants.SHUTDOWN,
                Arguments = ApplicationConstants.SHUTDOWNSWITCH,
                CreateNoWindow = true,
                UseShellExecute = false
            };
            Process.Start(p);
        }
        else
        {
            AppHelpers.LogOffWindows();
        }
    }

    /// <summary>
    /// Runs on the worker thread; the wait dialog closes only after the script step returns.
    /// </summary>
    public static void StartWatchdog()
    {
        ScriptLauncher.RunAndCleanup();
        BringWindowToFront();
    }

    public static void ShowWaitDialog()
    {
        var dialog = new DialogWindow();
        var vm = new MessageViewModel();

        vm.Title = ApplicationConstants.SURELOCK;
        vm.waitMessage = StringTable.rq(-586885776);
        vm.Text = ApplicationConstants.ENABLE_LOCKDOWN_MESSAGE;

        dialog.DataContext = vm;
        // Modal: returns only once the dialog is closed, normally by BringWindowToFront.
        dialog.ShowDialog();
    }

    public static void BringWindowToFront()
    {
        Logger.LogMessage("=entering KillMSWU=");
        // The window is looked up by title from the worker thread. Its HwndSource and view model
        // belong to the UI thread, hence Invoke. If none is found, nothing closes.
        var pointer = Win32.FindWindow(null, ApplicationConstants.MSWINDOWS_MOUDLE_INSTALLER);

        // If the window is found, ask its view model to close it
        Application.Current.Dispatcher.Invoke(new Action(() =>
        {
            if (pointer != IntPtr.Zero)
            {
                var pr = HwndSource.FromHwnd(pointer);
                ((MessageViewModel)((DialogWindow)pr.RootVisual).DataContext).RaiseCloseAsync();
            }
        }));
        Logger.LogMessage("=end KillMSWU=");
    }

    public void WriteRunOnceValue()
    {
        try
        {
            // A missing container key makes _Container null; the resulting exception is logged and
            // nothing is written.
            RegistryKey _Container = Registry.LocalMachine.OpenSubKey(ApplicationConstants.WINDOWSSERVICING_REG_CONTAINER, true);
            // Stores a multi-string holding one empty string.
            _Container.SetValue(ApplicationConstants.WINDOWSSERVICING_REG_ENTRY, new string[] { "" }, RegistryValueKind.MultiString);
            _Container.Flush();
            _Container.Close();
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    public void RaiseCompleted()
    {
        // Copying to a local keeps a concurrent removal from nulling the handler between the check
        // and the call; handlers receive null EventArgs.
        EventHandler<EventArgs> handler = this.m_LaunchWindowsLockdownPreCloseEvent;
        if (handler != null)
        {
            handler(this, null);
        }
    }

    private void OnCloseAppClicked()
    {
        RaiseCompleted();
    }

    private void OnCloseApp(object obj)
    {
        OnCloseAppClicked();
    }

    private void OnConfirmed()
    {
        ShutDownSystem(false);
    }

    /// <summary>
    /// ISureLock.Exit: with the admin password, the prompt's exit (a restart for RebootType.Reboot instead of the
    /// log off); a wrong or empty password changes nothing.
    /// </summary>
    public bool Exit(string password, Utility.Enum.RebootType rebootType)
    {
        // An empty password is rejected before the stored one is decrypted; otherwise the input
        // must match the decrypted text exactly.
        if (string.IsNullOrEmpty(password) || password != MD5.DecryptString(rootModel.ssModel.Password, StringTable.rq(-586882713)))
        {
            Logger.LogMessage(StringTable.rq(-586906979));
            return false;
        }
        // Any RebootType other than Reboot takes the log-off branch.
        ShutDownSystem(rebootType == Utility.Enum.RebootType.Reboot);
        return true;
    }
}
