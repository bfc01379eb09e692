/*
 * Backs a dialog that edits the idle timeout, shown either in seconds or in minutes. On
 * construction it converts the stored idleTimeoutInterval into one of those units. OK converts the
 * entered Interval back to whole seconds, checks it and writes it to the root model, while Cancel
 * changes nothing. OK and Cancel both raise the same Applied event and hide the touch keyboard.
 * Invalid input shows a message box without raising Applied.
 */
using System;
using System.Windows;
using System.Windows.Input;
using SureLockWin8.Model;
using Utility;
using Utility.Common;
using Utility.Logger;
using Application = System.Windows.Application;
using CheckBox = System.Windows.Controls.CheckBox;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using TextBox = System.Windows.Controls.TextBox;

public sealed class ScreensaverTimeoutViewModel : ViewModelBase, IViewModel
{
    public event EventHandler<EventArgs> Applied;
    private ICommand _oKCommand;
    private ICommand _cancelCommand;
    private bool _secondCheckbox;
    private bool _minuteCheckbox;
    private double? _interval;

    public ScreensaverTimeoutViewModel(RootModel model)
    {
        rootModel = model;
        doInit();
    }

    public string Title
    {
        get { return Strings.txt_TimeoutSettings; }
    }

    private void doInit()
    {
        // A stored value that is not a whole number of minutes is shown in seconds: 90 gives
        // Interval 90 with secondCheckbox set, while 120 gives Interval 2 with minuteCheckbox set.
        // Zero also lands in minutes, with Interval 0.
        var ts = TimeSpan.FromSeconds(rootModel.ssModel.TimeoutSettingsModel.idleTimeoutInterval);
        if (ts.TotalSeconds % 60 > 0)
        {
            secondCheckbox = true;
            Interval = ts.TotalSeconds;
        }
        else
        {
            minuteCheckbox = true;
            Interval = ts.TotalMinutes;
        }
    }

    public bool secondCheckbox
    {
        get { return _secondCheckbox; }
        set
        {
            _secondCheckbox = value;
            OnPropertyChanged("secondsCheckbox");
        }
    }

    public bool minuteCheckbox
    {
        get { return _minuteCheckbox; }
        set
        {
            _minuteCheckbox = value;
            OnPropertyChanged("minuteCheckbox");
        }
    }

    public double? Interval
    {
        get { return _interval; }
        set
        {
            _interval = value;
            OnPropertyChanged("Interval");
        }
    }

    public ICommand OK
    {
        get { return _oKCommand ?? (_oKCommand = new RelayCommand(OkAction)); }
    }

    private void ExitSettings()
    {
        int timeInSeconds = 0;
        int screensaverTimeout = rootModel.ssModel.ScreensaverSettingsModel.ScreensaverTimeout;

        // IsValidInterval rejects null, so the int casts below never see an empty Interval. The
        // casts truncate: 2.5 minutes becomes 2 * 60 = 120 seconds.
        if (IsValidInterval(Interval))
        {
            //Convert to Seconds. 
            if (secondCheckbox == true)
            {
                timeInSeconds = (int)Interval;
            }
            else if (minuteCheckbox == true)
            {
                timeInSeconds = ((int)Interval) * 60;
            }

            // Anything under 10 seconds is rejected with the invalid-value message. Examples are
            // Interval 9 in seconds, or 0.1 minutes, which truncates to 0. If neither checkbox is
            // set, timeInSeconds stays 0 and is rejected too.
            if (timeInSeconds >= 10)
            {
                // With the screensaver enabled and suspend not prevented, the idle timeout must be
                // at least the screensaver timeout. Otherwise an error names the current
                // screensaver timeout and nothing is stored. In every other case both timeouts are
                // set to the same value.
                if (rootModel.ssModel.ScreensaverSettingsModel.EnableScreenSaver && !rootModel.ssModel.TimeoutSettingsModel.PreventSuspend)
                {
                    if (timeInSeconds >= screensaverTimeout)
                    {
                        rootModel.ssModel.TimeoutSettingsModel.idleTimeoutInterval = timeInSeconds;
                        if (Applied != null)
                        {
                            Applied(this, null);
                            WindowManager.HideTouchKeyboard();
                        }
                    }
                    else
                    {
                        MessageBox.Show(
                            string.Format(Strings.error_MessageBox_TimeoutCannotBeMoreThanScreensaverTimeout,
                                          Utils.GetTimeSpan(screensaverTimeout)), Strings.txt_Error,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    rootModel.ssModel.TimeoutSettingsModel.idleTimeoutInterval = timeInSeconds;
                    rootModel.ssModel.ScreensaverSettingsModel.ScreensaverTimeout = timeInSeconds;
                    if (Applied != null)
                    {
                        Applied(this, null);
                        WindowManager.HideTouchKeyboard();
                    }
                }
            }
            else
            {
                MessageBox.Show(Strings.error_MessageBox_ValueIsInvalid, Strings.txt_TimeoutsettingsError);
            }
        }
        else
        {
            MessageBox.Show(Strings.error_MessageBox_ValueIsInvalid, Strings.txt_TimeoutsettingsError);
        }

    }

    public ICommand Cancel
    {
        get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(CancelAction)); }
    }

    private void cancel()
    {
        if (Applied != null)
        {
            Applied(this, null);
            WindowManager.HideTouchKeyboard();
        }
    }

    /// <summary>
    /// Valid input is greater than 0 and less than max integer
    /// </summary>
    /// <param name="interval"></param>
    /// <returns></returns>
    public bool IsValidInterval(double? interval)
    {
        // Comparisons with a null double? are false, so null returns false. So do 0, negative
        // values and values at or above int.MaxValue.
        if (interval > 0 && interval < int.MaxValue)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void OkAction(object parameter)
    {
        ExitSettings();
    }

    private void CancelAction(object parameter)
    {
        cancel();
    }
}
