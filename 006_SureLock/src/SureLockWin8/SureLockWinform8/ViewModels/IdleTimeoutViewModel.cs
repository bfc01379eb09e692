/*
 * Backs a dialog that edits the screensaver timeout, shown either in seconds or in whole minutes.
 * The constructor calls LoadInterval, which sets the unit flag and Interval from the stored
 * timeout. The OK command runs SaveInterval, which converts back to seconds and checks the result
 * against a 10-second floor. When idle timeout is on, it also checks the idle interval, and only
 * then does it store the value and raise close. Cancel only raises close.
 */
using System;
using System.Windows;
using SureLockWin8.Model;

public sealed class IdleTimeoutViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// RaiseClose raises this with null EventArgs, and AddPropertyChanged and RemovePropertyChanged
    /// manage its subscribers.
    /// </summary>
    private System.EventHandler<System.EventArgs> closeHandler = null;
    private bool secondChecked = false;
    private bool minuteChecked = false;
    private double? interval;
    private Utility.Common.RelayCommand okCommand;
    private Utility.Common.RelayCommand cancelCommand;

    public IdleTimeoutViewModel(SureLockWin8.Model.RootModel root)
    {
        this.rootModel = root;
        this.LoadInterval();
    }

    /// <summary>
    /// Lock-free add: the combined delegate is stored only if closeHandler still holds the value
    /// that was read. Otherwise the loop rereads and retries, so concurrent adds and removes are
    /// not lost.
    /// </summary>
    public void AddPropertyChanged(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.closeHandler;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Combine(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.closeHandler, assumed, oldHandler) != oldHandler);
    }

    public void RemovePropertyChanged(System.EventHandler<System.EventArgs> handler)
    {
        System.EventHandler<System.EventArgs> oldHandler;
        System.EventHandler<System.EventArgs> assumed;
        do
        {
            oldHandler = this.closeHandler;
            assumed = (System.EventHandler<System.EventArgs>)System.Delegate.Remove(oldHandler, handler);
        } while (System.Threading.Interlocked.CompareExchange(ref this.closeHandler, assumed, oldHandler) != oldHandler);
    }

    public string Title
    {
        get
        {
            return StringTable.rq(-586909760);
        }
    }

    /// <summary>
    /// Picks the unit from the stored seconds. 90 gives 90 % 60 = 30, so seconds with Interval 90.
    /// 120 divides evenly, so minutes with Interval 2. A stored 0 also lands on minutes, with
    /// Interval 0.
    /// </summary>
    private void LoadInterval()
    {
        System.TimeSpan timeStamp = System.TimeSpan.FromSeconds(this.rootModel.ssModel.ScreensaverSettingsModel.ScreensaverTimeout);
        if (0 < (timeStamp.TotalSeconds % 60))
        {
            this.secondCheckbox = true;
            this.Interval = timeStamp.TotalSeconds;
        }
        else
        {
            this.minuteCheckbox = true;
            this.Interval = timeStamp.TotalMinutes;
        }
    }

    public bool secondCheckbox
    {
        get
        {
            return secondChecked;
        }

        set
        {
            secondChecked = value;
            OnPropertyChanged(StringTable.rq(-586907481));
        }
    }

    public bool minuteCheckbox
    {
        get
        {
            return minuteChecked;
        }

        set
        {
            minuteChecked = value;
            OnPropertyChanged(StringTable.rq(-586907472));
        }
    }

    public double? Interval
    {
        get
        {
            return interval;
        }

        set
        {
            interval = value;
            OnPropertyChanged(StringTable.rq(-586899158));
        }
    }

    public System.Windows.Input.ICommand OK
    {
        get
        {
            if (null == this.okCommand)
            {
                this.okCommand = new Utility.Common.RelayCommand(this.OnOk);
            }
            return this.okCommand;
        }
    }

    private void SaveInterval()
    {
        // Stays 10 if neither unit flag is set, so a valid Interval then saves 10 seconds.
        int newTimeInSeconds = 10;

        int idelTimeInSeconds = this.rootModel.ssModel.TimeoutSettingsModel.idleTimeoutInterval;

        if (IsValidInterval(this.Interval))
        {
            if (this.secondCheckbox)
            {
                newTimeInSeconds = (int)this.Interval;
            }
            else if (this.minuteCheckbox)
            {
                // The cast applies to Interval before the multiply, so 1.5 minutes becomes 1 * 60
                // = 60 seconds.
                newTimeInSeconds = (int)this.Interval * 60;
            }

            if (newTimeInSeconds >= 10)
            {
                // With idle timeout on, the screensaver value may not exceed the idle interval.
                // For example, 2 minutes (120 s) against an idle interval of 100 s shows the
                // message and leaves the dialog open.
                if (this.rootModel.ssModel.TimeoutSettingsModel.IdleTimeout)
                {
                    if (newTimeInSeconds <= idelTimeInSeconds)
                    {
                        this.rootModel.ssModel.ScreensaverSettingsModel.ScreensaverTimeout = newTimeInSeconds;
                        this.RaiseClose();
                        return;
                    }
                    else
                    {
                        MessageBox.Show(string.Format(StringTable.rq(-586909722), Utility.Utils.GetTimeSpan(idelTimeInSeconds)), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                }
                else
                {
                    this.rootModel.ssModel.ScreensaverSettingsModel.ScreensaverTimeout = newTimeInSeconds;
                    this.RaiseClose();
                    return;
                }
            }
            else
            {
                MessageBox.Show(StringTable.rq(-586910169), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
        }
        else
        {
            MessageBox.Show(StringTable.rq(-586910169), StringTable.rq(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }
    }

    public System.Windows.Input.ICommand Cancel
    {
        get
        {
            if (null == this.cancelCommand)
            {
                this.cancelCommand = new Utility.Common.RelayCommand(this.OnCancel);
            }
            return this.cancelCommand;
        }
    }

    /// <summary>
    /// The touch keyboard is hidden only when a close handler is subscribed.
    /// </summary>
    private void RaiseClose()
    {
        if (null != this.closeHandler)
        {
            this.closeHandler(this, null);
            WindowManager.HideTouchKeyboard();
        }
    }

    /// <summary>
    /// A null value fails both lifted comparisons and returns false, and 0 or negatives fail the
    /// first. A value such as 0.5 passes here but casts to 0 in SaveInterval and then fails the
    /// 10-second check.
    /// </summary>
    public bool IsValidInterval(double? value)
    {
        if (value > 0 && value <= int.MaxValue)
            return true;
        else
            return false;
    }

    private void OnOk(object value)
    {
        this.SaveInterval();
    }

    private void OnCancel(object value)
    {
        this.RaiseClose();
    }
}
