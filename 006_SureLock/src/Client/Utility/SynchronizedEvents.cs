/*
 * Runs the startup sequence on a new thread and reports its result to subscribers through a
 * handler list updated with compare-exchange loops. The worker builds a fresh RootModel and hides
 * the apps panel. It then saves keyboard settings, sets the taskbar checkbox from the model,
 * resets power policies and hides the panel again. Subscribers are then called on that worker
 * thread with true and the model, or with false and null if any step threw.
 */
using System;
using System.Threading;

using SureLockWin8.Model;

public sealed class StartupCoordinator : ViewModelBase
{
    private SettingsChangeHandler currentDelegate;

    public StartupCoordinator(RootModel model)
    {
        rootModel = model;
    }

    /// <summary>
    /// Uses the same retry loop as RemoveCompletedHandler: publish the combined list only if the
    /// field still holds the snapshot, otherwise try again with the newer value.
    /// </summary>
    public void AddCompletedHandler(SettingsChangeHandler settingsChangeHandler)
    {
        SettingsChangeHandler localDelegate = currentDelegate;
        SettingsChangeHandler prevDelegate;
        do
        {
            prevDelegate = localDelegate;
            SettingsChangeHandler newDelegate = (SettingsChangeHandler)Delegate.Combine(prevDelegate, settingsChangeHandler);

            localDelegate = Interlocked.CompareExchange(ref currentDelegate, newDelegate, prevDelegate);
        } while (localDelegate != prevDelegate);
    }

    public void RemoveCompletedHandler(SettingsChangeHandler settingsChangeHandler)
    {
        SettingsChangeHandler localDelegate = currentDelegate;
        SettingsChangeHandler prevDelegate;
        do
        {
            prevDelegate = localDelegate;
            SettingsChangeHandler newDelegate = (SettingsChangeHandler)Delegate.Remove(prevDelegate, settingsChangeHandler);

            localDelegate = Interlocked.CompareExchange(ref currentDelegate, newDelegate, prevDelegate);
        } while (localDelegate != prevDelegate);
    }

    public void Start()
    {
        StartupCoordinator data = this;

        // Start returns at once, and each call starts another thread that runs the whole sequence
        // again.
        Thread thread = new Thread(data.ServiceRunner);
        thread.Start();
    }

    private void InvokeCurrentSubscribers(bool started, RootModel model)
    {
        if (currentDelegate != null)
        {
            // The third argument is always passed as null.
            currentDelegate.Invoke(this, started, null, model);
        }
    }

    private void ServiceRunner()
    {
        try
        {
            RootModel model = new RootModel(true);
            // Replaces the model given to the constructor, so subscribers receive this new
            // instance.
            rootModel = model;
            WindowManager.HideAppsPanelAsync(rootModel);

            KeyboardSettingsViewModel keyboardSettingsViewModel = new KeyboardSettingsViewModel(rootModel);
            keyboardSettingsViewModel.SaveKeyboardSettings();

            SettingsViewModel2 settingsViewModel = new SettingsViewModel2(rootModel);
            settingsViewModel.CheckBoxState = rootModel.ssModel.EnableTaskbar;

            SleepSettingsViewModel sleepSettingsViewModel = new SleepSettingsViewModel(rootModel);
            sleepSettingsViewModel.ResetPowerPolicies();

            WindowManager.HideAppsPanelAsync(rootModel);

            InvokeCurrentSubscribers(true, rootModel);
            return;
        }
        catch (Exception exception)
        {
            Utility.Logger.Logger.LogException(exception);
            // On failure subscribers get a null model, so they must check the started flag before
            // using it.
            InvokeCurrentSubscribers(false, null);
        }
    }
}
