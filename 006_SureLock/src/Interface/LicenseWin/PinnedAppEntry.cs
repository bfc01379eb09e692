/*
 * Holds what an entry needs for one app: a title, window handle, icon, executable path, taskbar id
 * and references to the root model and the app's settings, all set through plain accessors. A left
 * click switches to the stored window. A right click offers a one-item menu that launches the app
 * through SureLockUtils.CheckPasswordAndLaunchApplication. PinToTaskbar and IsPinRunning are fixed
 * at false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utility.Common;

public sealed class PinnedAppEntry
{
    private string title;
    private IntPtr wnd;
    private System.Drawing.Icon icon;
    private string exePath;
    private string taskbarId;
    private SureLockWin8.Model.RootModel root;
    private SureLockWin8.Model.ApplicationSettingsModel ppSettings;

    public string Title
    {
        get { return title; }
        set { title = value; }
    }
    public IntPtr GetWindowHandle()
    {
        return wnd;
    }

    public void SetWindowHandle(IntPtr wnd)
    {
        this.wnd = wnd;
    }

    public System.Drawing.Icon GetIcon()
    {
        return icon;
    }

    public void SetIcon(System.Drawing.Icon icon)
    {
        this.icon = icon;
    }

    public string ExePath
    {
        get { return exePath; }
        set { exePath = value; }
    }

    public string GetTaskbarId()
    {
        return taskbarId;
    }

    public void SetTaskbarId(string label)
    {
        taskbarId = label;
    }

    public SureLockWin8.Model.RootModel GetRootModel()
    {
        return root;
    }

    public void SetRootModel(SureLockWin8.Model.RootModel root)
    {
        this.root = root;
    }

    public SureLockWin8.Model.ApplicationSettingsModel GetAppSettings()
    {
        return ppSettings;
    }

    public void SetAppSettings(SureLockWin8.Model.ApplicationSettingsModel ppsettings)
    {
        this.ppSettings = ppsettings;
    }

    public bool PinToTaskbar
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Null when the settings are missing or their label is empty or whitespace; otherwise the
    /// settings label unchanged.
    /// </summary>
    public string Label
    {
        get
        {
            if (GetAppSettings() != null)
            {
                if (!string.IsNullOrWhiteSpace(GetAppSettings().Label))
                {
                    return GetAppSettings().Label;
                }
            }

            return null;
        }
    }

    public bool IsPinRunning
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Loaded again from ExePath on every read; nothing is cached.
    /// </summary>
    public System.Windows.Media.ImageSource IconProp
    {
        get
        {
            return AppHelpers.LoadImageSource(ExePath);
        }
    }


    public void LeftClick(object sender, MouseButtonEventArgs e)
    {
        Utility.Common.Win32.SwitchToThisWindow(this.GetWindowHandle(), true);
    }

    /// <summary>
    /// Does nothing without app settings. The menu is built on each click and opened at once; with
    /// a null Label the header reads just "Launch ".
    /// </summary>
    public void RightClick(object sender, MouseButtonEventArgs e)
    {
        if (this.GetAppSettings() != null)
        {

            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();
            System.Windows.Controls.MenuItem mi = new System.Windows.Controls.MenuItem();

            mi.Header = string.Format("Launch {0}", this.Label);

            mi.Click += new System.Windows.RoutedEventHandler(Launch_Click);

            cm.Items.Add(mi);
            cm.IsOpen = true;
        }
    }

    void Launch_Click(object sender, RoutedEventArgs e)
    {
        SureLockWin8.Common.SureLockUtils.CheckPasswordAndLaunchApplication(this.GetAppSettings(), this.GetRootModel(), false, null);

    }

}
