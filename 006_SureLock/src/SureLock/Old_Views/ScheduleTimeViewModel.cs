/*
 * Lets a user pick a time of day and stores it as "HH:mm" in one of three settings on the shared
 * root model. The constructor's time type picks the setting: timeout start, timeout end or
 * analytics export. Running Done writes the value, saves the whole model to file, then raises
 * Updated for subscribers. An unset Time is DateTime's default, so it saves as "00:00".
 */
using System;
using System.Globalization;

#region Classes

public sealed class ScheduleTimeViewModel : ViewModelBase
{
    #region Constructor

    public ScheduleTimeViewModel(SureLockWin8.Model.RootModel sureLockSettings, int timeType)
    {
        rootModel = sureLockSettings;

        // A time type of 0 selects start, 1 selects end and 2 selects export. Any other value
        // leaves all three flags false, so SaveTime writes no setting but still saves the model
        // and raises Updated.
        if (timeType == 0)
        {
            _isStartTime = true;
            _isEndTime = false;
            _isExportTime = false;
        }
        else if (timeType == 1)
        {
            _isStartTime = false;
            _isEndTime = true;
            _isExportTime = false;
        }
        else if (timeType == 2)
        {
            _isStartTime = false;
            _isEndTime = false;
            _isExportTime = true;
        }
    }

    #endregion Constructor

    #region Variables

    private bool _isStartTime;
    private bool _isEndTime;
    private bool _isExportTime;
    private string _title;
    private DateTime _time;
    private Utility.Common.RelayCommand _done;

    #endregion Variables

    #region Events

    /// <summary>
    /// The event is private, so callers subscribe only through the add and remove methods below.
    /// </summary>
    private event EventHandler<EventArgs> Updated;

    public void AddUpdatedHandler(EventHandler<EventArgs> handler)
    {
        Updated += handler;
    }

    public void RemoveUpdatedHandler(EventHandler<EventArgs> handler)
    {
        Updated -= handler;
    }

    #endregion Events

    #region Properties

    public string Title
    {
        get
        {
            return _title;
        }
        set
        {
            _title = value;
            OnPropertyChanged("Title");
        }
    }

    public DateTime Time
    {
        get
        {
            return _time;
        }
        set
        {
            _time = value;
            OnPropertyChanged("Time");
        }
    }

    #region Commands

    public System.Windows.Input.ICommand Done
    {
        get
        {
            // The command is built on first read and the same instance is returned afterwards.
            if (_done == null)
            {
                _done = new Utility.Common.RelayCommand(e => SaveTime());
            }
            return _done;
        }
    }

    #endregion Commands

    #endregion Properties

    #region Methods

    private void SaveTime()
    {
        DateTime selectedTime = Time;
        TimeSpan timeOfDay = selectedTime.TimeOfDay;
        // Keeps only the time of day, so 14:05 on any date becomes "14:05". Invariant culture
        // keeps the 24-hour form whatever the locale.
        DateTime timeOnly = new DateTime(timeOfDay.Ticks);
        string formattedTime = timeOnly.ToString("HH:mm", CultureInfo.InvariantCulture);

        if (_isStartTime)
        {
            rootModel.ssModel.TimeoutSettingsModel.StartAt = formattedTime;
        }
        else if (_isEndTime)
        {
            rootModel.ssModel.TimeoutSettingsModel.EndAt = formattedTime;
        }
        else if (_isExportTime)
        {
            rootModel.ssModel.AnalyticsModel.ExportAt = formattedTime;
        }

        // Saving comes after the assignment so the file holds the new value.
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);

        // Fires only when a handler is attached, and passes null event args.
        if (Updated != null)
            Updated(this, null);
    }

    #endregion Methods
}

#endregion Classes
