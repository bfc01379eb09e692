/*
 * Reads the display brightness from the active power scheme for whichever source is in use (mains
 * or battery) and exposes it as Value. The BrightnessChanged command writes Value back to that
 * same scheme and source. Construction starts a WMI monitor whose callback re-reads the brightness
 * and assigns Value, so outside changes reach the bound view. The Closing command disposes that
 * monitor. The monitor field is static and shared by all instances, and each construction replaces
 * it.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Utility.Common;
using Utility.Logger;
using System.Windows.Input;

public sealed class BrightnessViewModel : ViewModelBase
{
    /// <summary>
    /// Shared by every instance; each constructor call overwrites it, so Closing disposes whichever
    /// monitor was created most recently.
    /// </summary>
    private static WmiEventMonitor _powerMonitor;
    private RelayCommand m_BrightnessChanged;
    private RelayCommand m_Closing;
    /// <summary>
    /// Stays 0 when the power source can't be determined, because GetBrightnessValue then skips the
    /// read; the setter itself applies no range check.
    /// </summary>
    private Int32 m_brightnessValue;

    /// <summary>
    /// Value starts at 0, so the initial assignment raises PropertyChanged only when the scheme's
    /// brightness is non-zero.
    /// </summary>
    public BrightnessViewModel()
        {
        // add listener for power management settings change
        AddPowerNotificationCababilities();
        // get the current brightness value from the registry
        Value = GetBrightnessValue();
        }

    /// <summary>
    /// Created on first access; the command parameter is ignored and the current Value is written,
    /// so the binding must update Value before the command runs.
    /// </summary>
    public ICommand BrightnessChanged
                {
            get
            {
                if (this.m_BrightnessChanged == null)
                {
                    this.m_BrightnessChanged = new RelayCommand(e => this.OnBrightnessChangedCommand(e));
                }
                return this.m_BrightnessChanged;
            }
        }

    /// <summary>
    /// Must run when the view closes, or the WMI monitor keeps calling back into this instance.
    /// </summary>
    public ICommand Closing
    {
        get
        {
            if (this.m_Closing == null)
            {
                this.m_Closing = new RelayCommand(e => this.RemovePowerNotificationCababilities());
            }
            return this.m_Closing;
        }
    }

    public int Value {
        get {
            Int32 rc = m_brightnessValue;

            return rc;
        }
        set {

            // The equality check suppresses a notification when a callback re-reads an unchanged
            // value; the property name comes from ApplicationConstants, not from nameof.
            if (m_brightnessValue != value)
            {
                m_brightnessValue = (Int32)value;
                OnPropertyChanged(ApplicationConstants.PROPERTY_NAME);
            }
        } }

    private void AddPowerNotificationCababilities()
    {
        // get notified when the power settings change [this.Value is changed in the Worker Thread]
        _powerMonitor = new WmiEventMonitor();
        _powerMonitor.StartWatching(new Action(() => OnPowerManagementSettingChanged()));
    }

    /// <summary>
    /// Re-reads instead of using event data, so Value follows whichever source is active at the
    /// moment of the event; e.g. unplugging switches it to the DC index.
    /// </summary>
    private void OnPowerManagementSettingChanged()
    {
        var rc = GetBrightnessValue();
        Value = rc;
    }

    private void OnBrightnessChanged()
    {
        SetBrightnessValue(Value);
    }

    private void OnBrightnessChangedCommand(object e)
    {
        OnBrightnessChanged();
    }

    private void RemovePowerNotificationCababilities()
    {
        // remove the listener for power management settings change
        _powerMonitor.Dispose();
    }

    /// <summary>
    /// Get the display brightness value from power option registry
    /// </summary>
    /// <returns></returns>
    private static Int32 GetBrightnessValue()
    {
        // If the power source is unknown, no read happens and 0 is returned.
        var result = 0U;

        // get the AC/DC source value
        var isACPlugged = IsOnACPower();
        if (isACPlugged.HasValue)
        {
            // Returns an empty Guid when the active scheme can't be fetched; that value is then
            // passed on to the read.
            var guid = GetPowerSettingsSchemeGUID();
            if (isACPlugged.Value)
            {
                // A non-zero return is a Win32 error code; it is only logged, and result is still
                // returned.
                if (Win32.PowerReadACValueIndex(IntPtr.Zero, // use current HKEY_CURRENT_USER
                                                    guid,
                                                    ApplicationConstants.SUB_VIDEO,
                                                    ApplicationConstants.VIDEO_BRIGHTNESS,
                                                    out result) != 0)
                {
                    Logger.LogMessage(ApplicationConstants.READ_BRIGHTNESS_FAIL);
                }
            }
            else
            {
                if (Win32.PowerReadDCValueIndex(IntPtr.Zero, // use current HKEY_CURRENT_USER
                                                    guid,
                                                    ApplicationConstants.SUB_VIDEO,
                                                    ApplicationConstants.VIDEO_BRIGHTNESS,
                                                    out result) != 0)
                {
                    Logger.LogMessage(ApplicationConstants.READ_BRIGHTNESS_FAIL);
                }
            }
        }
        // The API yields a uint index; brightness fits easily in Int32.
        var rc = (Int32)result;

        return rc;
    }

    /// <summary>
    /// Sets the display brightness into power option registry
    /// </summary>
    /// <param name="brightnessValue"></param>
    private static void SetBrightnessValue(Int32 brightnessValue)
    {
        const string error = ApplicationConstants.WRITE_BRIGHTNESS_FAIL;

        try
        {
            // Values outside 0–100 are dropped without a log entry; e.g. 150 writes nothing.
            if (brightnessValue >= 0 && brightnessValue <= 100)
            {
                // get the AC/DC source value
                var isACPlugged = IsOnACPower();
                if (isACPlugged.HasValue)
                {
                    var schemeValue = GetPowerSettingsSchemeGUID();
                    if (isACPlugged.Value)
                    {
                        // Only the index for the current source changes; when running on mains,
                        // writing 40 leaves the battery setting as it was.
                        var status = Win32.PowerWriteACValueIndex(IntPtr.Zero, // use current HKEY_CURRENT_USER
                                                                    schemeValue,
                                                                    ApplicationConstants.SUB_VIDEO,
                                                                    ApplicationConstants.VIDEO_BRIGHTNESS,
                                                                    (uint)brightnessValue);
                        if (status != 0)
                        {
                            Logger.LogMessage(error);
                        }
                    }
                    else
                    {
                        var status = Win32.PowerWriteDCValueIndex(IntPtr.Zero, // use current HKEY_CURRENT_USER
                                                                    schemeValue,
                                                                    ApplicationConstants.SUB_VIDEO,
                                                                    ApplicationConstants.VIDEO_BRIGHTNESS,
                                                                    (uint)brightnessValue);

                        if (status != 0)
                        {
                            Logger.LogMessage(error);
                        }
                    }

                    // save the values 
                    if (Win32.PowerSetActiveScheme(IntPtr.Zero, schemeValue) != 0)
                    {
                        // Re-applying the active scheme makes the written index take effect; this
                        // runs even after a failed write and logs the same message, so the log
                        // can't tell the two steps apart.
                        Logger.LogMessage(ApplicationConstants.WRITE_BRIGHTNESS_FAIL);
                    }
                }
            }
        }
        catch (Exception exception)
        {
            // Every exception is logged and swallowed, so callers never learn that a write failed.
            Logger.LogException(exception);
        }
    }

    /// <summary>
    /// get the AC/DC source value
    /// </summary>
    /// <returns></returns>
    private static bool? IsOnACPower()
    {
        bool? rc;
        // null means the power source is unknown, and both callers then skip the read or write
        // entirely.
        rc = null;

        Win32.SYSTEM_POWER_STATUS sps;
        var status = Win32.GetSystemPowerStatus(out sps);
        if (status)
        {
            switch (sps.ACLineStatus)
            {
                // ACLineStatus 1 is online and 0 is offline; any other value, such as 255 for
                // unknown, falls to the default branch.
                case 1:
                    rc = true;
                    break;

                case 0:
                    rc = false;
                    break;

                default:
                    rc = null;
                    break;
            }
        }

        return rc;
    }

    /// <summary>
    /// Gets the power schemeGUID value
    /// </summary>
    /// <returns></returns>
    private static Guid GetPowerSettingsSchemeGUID()
    {
        var returnStatus = Win32.PowerGetActiveScheme(IntPtr.Zero, out Guid schemeValue);
        if (returnStatus != 0)
        {
            // set the default scheme
            var defaultScheme = new Guid();
            // An empty Guid goes back to the caller rather than an exception.
            return defaultScheme;
        }
        return schemeValue;
    }
}
