/*
 * Lets the user switch each day of the week on or off for one of two schedules held in the shared
 * RootModel: the timeout schedule, or the analytics schedule when UseAnalytics is set. The
 * constructor saves the main menu's title, and Initialize then replaces it. Each day command flips
 * a bool property whose getter and setter route to the chosen schedule and raise a change
 * notification. Edits go straight into the model, but nothing is written to disk until the Done
 * command runs Finish, which saves the model, puts the old title back and raises the completed
 * event.
 */
using SureLockWin8.Model;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Utility.Common;

public sealed class DaysSettingsViewModel : ViewModelBase
{
    /// <summary>
    /// Completion callbacks, changed only through AddCompleted and RemoveCompleted; Finish invokes
    /// them with null event args.
    /// </summary>
    EventHandler<EventArgs> completed;

    // When set, the days of the analytics schedule are edited instead of the timeout schedule.
    public bool UseAnalytics;
    /// <summary>
    /// Menu whose title this screen takes over; Initialize and Finish test it for null, but the
    /// constructors read its TitleText first, so callers must pass a non-null menu.
    /// </summary>
    private MainMenuViewModel mainMenu;
    /// <summary>
    /// Title shown before this screen opened, restored by Finish.
    /// </summary>
    private string previousTitle;
    private double settingsListHeight;
    private RelayCommand sundayCommand;
    private RelayCommand mondayCommand;
    private RelayCommand tuesdayCommand;
    private RelayCommand wednesdayCommand;
    private RelayCommand thursdayCommand;
    private RelayCommand fridayCommand;
    private RelayCommand saturdayCommand;
    private RelayCommand doneCommand;
    /// <summary>
    /// Read when the instance is created; Initialize derives the list height from it.
    /// </summary>
    private double screenHeight = System.Windows.SystemParameters.PrimaryScreenHeight;

    /// <summary>
    /// Two-argument calls bind to this overload rather than the one with the optional flag, so
    /// UseAnalytics keeps its default false and the timeout schedule is edited.
    /// </summary>
    public DaysSettingsViewModel(RootModel rootModel, MainMenuViewModel mainMenu)
    {
        // The title must be captured before Initialize overwrites it, or Finish would restore the
        // new title instead of the old one.
        this.previousTitle = mainMenu.TitleText;
        this.mainMenu = mainMenu;
        this.rootModel = rootModel;
        this.Initialize();
    }

    /// <summary>
    /// Passing true makes every day property read and write the analytics schedule instead of the
    /// timeout schedule.
    /// </summary>
    public DaysSettingsViewModel(RootModel rootModel, MainMenuViewModel mainMenu, bool useAnalytics = false)
    {
        this.previousTitle = mainMenu.TitleText;
        this.mainMenu = mainMenu;
        this.rootModel = rootModel;
        this.UseAnalytics = useAnalytics;
        this.Initialize();
    }

    /// <summary>
    /// Lock-free subscribe: the combined list is stored only if the field still holds the list it
    /// was built from; CompareExchange returns the value it found, and a mismatch means another
    /// thread changed the field, so the loop retries with that newer list.
    /// </summary>
    public void AddCompleted(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> eventHandler = this.completed;
        EventHandler<EventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, handler);
            eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.completed, value2, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    /// <summary>
    /// Mirror of AddCompleted using Delegate.Remove; removing a handler that was never added leaves
    /// the list unchanged, and removing the last one leaves the field null.
    /// </summary>
    public void RemoveCompleted(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> eventHandler = this.completed;
        EventHandler<EventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, handler);
            eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.completed, value2, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    private void Initialize()
    {
        // Scales a 650-unit height on a 768-high screen to the real screen height: a 1080-high
        // screen gives 1080 × 650 / 768 = 914.0625, and a 768-high screen gives exactly 650.
        this.SettingsListHeight = this.screenHeight * 650d / 768d;
        if (this.mainMenu != null)
        {
            this.mainMenu.TitleText = StringTable.rq(-586892355);
        }
    }

    public double SettingsListHeight
    {
        get
        {
            return settingsListHeight;
        }
        set
        {
            settingsListHeight = value;
            // The setter raises a change notification every time, even when the value is
            // unchanged.
            this.OnPropertyChanged(StringTable.rq(-586884308));
        }
    }

    public ICommand ListView_Sunday
    {
        get
        {
            // Each command is built on first read and cached, so bindings that read the property
            // more than once get the same instance.
            if (sundayCommand == null)
            {
                sundayCommand = new RelayCommand(o =>
                {
                    this.ToggleSunday();
                });
            }
            return sundayCommand;
        }
    }

    public ICommand ListView_Monday
    {
        get
        {
            if (mondayCommand == null)
            {
                mondayCommand = new RelayCommand(o =>
                {
                    this.ToggleMonday();
                });
            }
            return mondayCommand;
        }
    }

    public ICommand ListView_Tuesday
    {
        get
        {
            if (tuesdayCommand == null)
            {
                tuesdayCommand = new RelayCommand(o =>
                {
                    // Tuesday, Thursday, Friday and Saturday go through an On handler that ignores
                    // the command parameter, while Sunday, Monday and Wednesday call their toggle
                    // directly; both paths end in the same property flip.
                    this.OnTuesday(o);
                });
            }
            return tuesdayCommand;
        }
    }

    public ICommand ListView_Wednesday
    {
        get
        {
            if (wednesdayCommand == null)
            {
                wednesdayCommand = new RelayCommand(o =>
                {
                    this.ToggleWednesday();
                });
            }
            return wednesdayCommand;
        }
    }

    public ICommand ListView_Thursday
    {
        get
        {
            if (thursdayCommand == null)
            {
                thursdayCommand = new RelayCommand(o =>
                {
                    this.OnThursday(o);
                });
            }
            return thursdayCommand;
        }
    }

    public ICommand ListView_Friday
    {
        get
        {
            if (fridayCommand == null)
            {
                fridayCommand = new RelayCommand(o =>
                {
                    this.OnFriday(o);
                });
            }
            return fridayCommand;
        }
    }

    public ICommand ListView_Saturday
    {
        get
        {
            if (saturdayCommand == null)
            {
                saturdayCommand = new RelayCommand(o =>
                {
                    this.OnSaturday(o);
                });
            }
            return saturdayCommand;
        }
    }

    public ICommand ListView_Done
    {
        get
        {
            if (doneCommand == null)
            {
                doneCommand = new RelayCommand(o =>
                {
                    // The Done command is the only path here that persists the schedule.
                    this.OnDone(o);
                });
            }
            return doneCommand;
        }
    }

    private void Finish()
    {
        // Writes the whole RootModel, so day changes made on this screen are saved together with
        // any other pending model changes.
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        if (this.mainMenu != null)
        {
            this.mainMenu.TitleText = previousTitle;
        }
        // Handlers receive this view model as sender and null, not EventArgs.Empty, as the event
        // data.
        if (this.completed != null)
        {
            this.completed(this, null);
        }
    }

    /// <summary>
    /// Toggles go through the property setter rather than the model, so the chosen schedule is
    /// updated and the bound list is notified in one step.
    /// </summary>
    private void ToggleSunday()
    {
        Sunday = !Sunday;
    }

    private void ToggleMonday()
    {
        Monday = !Monday;
    }

    private void ToggleTuesday()
    {
        Tuesday = !Tuesday;
    }

    private void ToggleWednesday()
    {
        Wednesday = !Wednesday;
    }

    private void ToggleThursday()
    {
        Thursday = !Thursday;
    }

    private void ToggleFriday()
    {
        Friday = !Friday;
    }

    private void ToggleSaturday()
    {
        Saturday = !Saturday;
    }

    // These properties are linked to the list view of scheduled days of the week
    public bool Sunday
    {
        get
        {
            // UseAnalytics is read on every access, so changing the field after construction
            // redirects later reads and writes without raising notifications for days already
            // shown.
            if (this.UseAnalytics)
            {
                return this.rootModel.ssModel.AnalyticsModel.daysofWeek.Sunday;
            }
            return this.rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Sunday;
        }
        set
        {
            // The setter tests the negated flag, but the routing matches the getter: false writes
            // the timeout schedule and true writes the analytics schedule.
            if (!this.UseAnalytics)
            {
                rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Sunday = value;
            }
            else
            {
                rootModel.ssModel.AnalyticsModel.daysofWeek.Sunday = value;
            }
            // Raised after the write, so listeners that re-read Sunday see the new value.
            this.OnPropertyChanged(StringTable.rq(-586892348));
        }
    }

    public bool Monday
    {
        get
        {
            if (this.UseAnalytics)
            {
                return this.rootModel.ssModel.AnalyticsModel.daysofWeek.Monday;
            }
            return this.rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Monday;
        }
        set
        {
            if (!this.UseAnalytics)
            {
                rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Monday = value;
            }
            else
            {
                rootModel.ssModel.AnalyticsModel.daysofWeek.Monday = value;
            }
            this.OnPropertyChanged(StringTable.rq(-586892327));
        }
    }

    public bool Tuesday
    {
        get
        {
            if (this.UseAnalytics)
            {
                return this.rootModel.ssModel.AnalyticsModel.daysofWeek.Tuesday;
            }
            return this.rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Tuesday;
        }
        set
        {
            if (!this.UseAnalytics)
            {
                rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Tuesday = value;
            }
            else
            {
                rootModel.ssModel.AnalyticsModel.daysofWeek.Tuesday = value;
            }
            this.OnPropertyChanged(StringTable.rq(-586892310));
        }
    }

    public bool Wednesday
    {
        get
        {
            if (this.UseAnalytics)
            {
                return this.rootModel.ssModel.AnalyticsModel.daysofWeek.Wednesday;
            }
            return this.rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Wednesday;
        }
        set
        {
            if (!this.UseAnalytics)
            {
                rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Wednesday = value;
            }
            else
            {
                rootModel.ssModel.AnalyticsModel.daysofWeek.Wednesday = value;
            }
            this.OnPropertyChanged(StringTable.rq(-586892292));
        }
    }

    public bool Thursday
    {
        get
        {
            if (this.UseAnalytics)
            {
                return this.rootModel.ssModel.AnalyticsModel.daysofWeek.Thursday;
            }
            return this.rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Thursday;
        }
        set
        {
            if (!this.UseAnalytics)
            {
                rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Thursday = value;
            }
            else
            {
                rootModel.ssModel.AnalyticsModel.daysofWeek.Thursday = value;
            }
            this.OnPropertyChanged(StringTable.rq(-586892788));
        }
    }

    public bool Friday
    {
        get
        {
            if (this.UseAnalytics)
            {
                return this.rootModel.ssModel.AnalyticsModel.daysofWeek.Friday;
            }
            return this.rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Friday;
        }
        set
        {
            if (!this.UseAnalytics)
            {
                rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Friday = value;
            }
            else
            {
                rootModel.ssModel.AnalyticsModel.daysofWeek.Friday = value;
            }
            this.OnPropertyChanged(StringTable.rq(-586892769));
        }
    }

    public bool Saturday
    {
        get
        {
            if (this.UseAnalytics)
            {
                return this.rootModel.ssModel.AnalyticsModel.daysofWeek.Saturday;
            }
            return this.rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Saturday;
        }
        set
        {
            if (!this.UseAnalytics)
            {
                rootModel.ssModel.TimeoutSettingsModel.daysofWeek.Saturday = value;
            }
            else
            {
                rootModel.ssModel.AnalyticsModel.daysofWeek.Saturday = value;
            }
            this.OnPropertyChanged(StringTable.rq(-586892784));
        }
    }

    private void OnTuesday(object param)
    {
        this.ToggleTuesday();
    }

    private void OnThursday(object param)
    {
        this.ToggleThursday();
    }

    private void OnFriday(object param)
    {
        this.ToggleFriday();
    }

    private void OnSaturday(object param)
    {
        this.ToggleSaturday();
    }

    /// <summary>
    /// Ignores the parameter; Finish does the saving, the title restore and the notification.
    /// </summary>
    private void OnDone(object param)
    {
        this.Finish();
    }
}
