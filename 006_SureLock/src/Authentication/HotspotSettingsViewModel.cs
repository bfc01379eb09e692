using System;
using System.Windows;
using SureLockWin8.Model;
using Utility.Common;

/// <summary>
/// ViewModel class for the hotspot settings dialog
/// </summary>
public sealed class HotspotSettingsViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// Completed event handlers
    /// </summary>
    private EventHandler<EventArgs> completed;

    /// <summary>
    /// Settings saved event handlers
    /// </summary>
    private EventHandler<EventArgs> settingsSaved;

    /// <summary>
    /// Hotspot SSID
    /// </summary>
    private string hotspotSSID;

    /// <summary>
    /// Hotspot password
    /// </summary>
    private string hotspotPassword;

    /// <summary>
    /// Save Command
    /// </summary>
    private RelayCommand saveCommand;

    /// <summary>
    /// Cancel Command
    /// </summary>
    private RelayCommand cancelCommand;

    /// <summary>
    /// Initializes a new instance of the HotspotSettingsViewModel class.
    /// </summary>
    /// <param name="model">Data Model Instance</param>
    public HotspotSettingsViewModel(RootModel model)
    {
        // The dialog edits copies of the stored SSID and password. The model changes only in
        // SaveSettings, so Cancel leaves it untouched.
        this.rootModel = model;
        this.HotspotSSID = model.ssModel.hotspotSettingsModel.SSID;
        this.HotspotPassword = model.ssModel.hotspotSettingsModel.Password;
    }

    /// <summary>
    /// Adds a completed event handler
    /// </summary>
    public void AddCompleted(EventHandler<EventArgs> handler)
    {
        this.completed += handler;
    }

    /// <summary>
    /// Removes a completed event handler
    /// </summary>
    public void RemoveCompleted(EventHandler<EventArgs> handler)
    {
        this.completed -= handler;
    }

    /// <summary>
    /// Adds a settings saved event handler
    /// </summary>
    internal void AddSettingsSaved(EventHandler<EventArgs> handler)
    {
        this.settingsSaved += handler;
    }

    /// <summary>
    /// Removes a settings saved event handler
    /// </summary>
    internal void RemoveSettingsSaved(EventHandler<EventArgs> handler)
    {
        this.settingsSaved -= handler;
    }

    /// <summary>
    /// Gets or sets Hotspot SSID
    /// </summary>
    public string HotspotSSID
    {
        get
        {
            return this.hotspotSSID;
        }

        set
        {
            this.hotspotSSID = value;
            this.OnPropertyChanged(StringTable.rq(-586892623));
        }
    }

    /// <summary>
    /// Gets or sets Hotspot password
    /// </summary>
    public string HotspotPassword
    {
        get
        {
            return this.hotspotPassword;
        }

        set
        {
            this.hotspotPassword = value;
            this.OnPropertyChanged(StringTable.rq(-586892577));
        }
    }

    /// <summary>
    /// Gets Save command
    /// </summary>
    public RelayCommand Save
    {
        get
        {
            if (null == this.saveCommand)
            {
                this.saveCommand = new RelayCommand(this.SaveCommandExecute);
            }

            return this.saveCommand;
        }
    }

    /// <summary>
    /// Gets Cancel command
    /// </summary>
    public RelayCommand Cancel
    {
        get
        {
            if (null == this.cancelCommand)
            {
                this.cancelCommand = new RelayCommand((object obj) =>
                {
                    this.RaiseCompleted();
                });
            }

            return this.cancelCommand;
        }
    }

    /// <summary>
    /// Validate the entered values and save them when changed
    /// </summary>
    private void ValidateAndSave()
    {
        // Both fields are required, and whitespace-only counts as empty. Returning without raising
        // completed keeps the dialog open with the entered values.
        if (string.IsNullOrWhiteSpace(this.HotspotSSID) || string.IsNullOrWhiteSpace(this.HotspotPassword))
        {
            MessageBox.Show(StringTable.rq(-586883935), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }

        // The password needs at least 8 characters, and spaces count toward the length. "abc1234"
        // (7) is rejected, and "abcd1234" passes.
        if (this.HotspotPassword.Length < 8)
        {
            MessageBox.Show(StringTable.rq(-586892567), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }

        // If nothing changed, the dialog closes without writing the file or raising settingsSaved.
        // string.Equals is ordinal and case-sensitive, so "Home" against "home" counts as a change
        // and is saved.
        if (this.HotspotSSID.Equals(this.rootModel.ssModel.hotspotSettingsModel.SSID) && this.HotspotPassword.Equals(this.rootModel.ssModel.hotspotSettingsModel.Password))
        {
            this.RaiseCompleted();
            return;
        }

        this.SaveSettings();
    }

    /// <summary>
    /// Store the settings in the model and save it
    /// </summary>
    private void SaveSettings()
    {
        // The model is updated before SaveModelToFile, so the written file holds the new values.
        this.rootModel.ssModel.hotspotSettingsModel.SSID = this.HotspotSSID;
        this.rootModel.ssModel.hotspotSettingsModel.Password = this.HotspotPassword;
        AppHelpers.SaveModelToFile(this.rootModel, string.Empty, false);

        // Listeners of settingsSaved run after the file write and before completed, while the
        // dialog is still open. Null is passed as the event args.
        if (null != this.settingsSaved)
        {
            this.settingsSaved(this, null);
        }

        this.RaiseCompleted();
    }

    /// <summary>
    /// Raises the completed event
    /// </summary>
    private void RaiseCompleted()
    {
        // No handler may be attached, in which case nothing happens.
        if (null != this.completed)
        {
            this.completed(this, null);
        }
    }

    /// <summary>
    /// Save Command Execute
    /// </summary>
    private void SaveCommandExecute(object obj)
    {
        this.ValidateAndSave();
    }
}
