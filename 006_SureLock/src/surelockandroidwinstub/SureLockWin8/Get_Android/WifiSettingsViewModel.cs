/*
 * Backs a dialog for editing the automatic import interval stored in RootModel. The constructor
 * copies the model's value into Interval. OK validates the value and writes it back only when it
 * differs, and both OK and cancel raise Confirmed and hide the touch keyboard so the host can
 * close the dialog. Commands are created on first access and then cached.
 */
using System;
using System.Threading;
using Utility.Common;
using System.Windows.Input;
using SureLockWin8.Model;

public sealed class ImportSettingsViewModel : ViewModelBase, IViewModel
{
    public ImportSettingsViewModel(RootModel model)
    {
        base.rootModel = model;
        this.Interval = new int?(base.rootModel.AutoImportInterval);
    }

    private void HandleOkAction()
    {
        int? num;
        // Invalid input, including null, shows a message box and raises nothing, so the dialog
        // stays open with the entered value.
        if (IsIntervalValid(this.Interval))
        {
            int autoImportInterval = base.rootModel.AutoImportInterval;
            num = this.Interval;
            // The model is written only when the validated value differs from the stored one.
            if ((autoImportInterval != num.Value) || !num.HasValue)
            {
                base.rootModel.AutoImportInterval = this.Interval.Value;
            }
            // Hiding the keyboard sits inside the null check, so when Confirmed has no subscriber,
            // neither the event nor the keyboard hiding happens.
            if (this.Confirmed != null)
            {
                this.Confirmed(this, null);
                WindowManager.HideTouchKeyboard();
            }
        }
        else
        {
            System.Windows.MessageBox.Show(StringTable.GetString(-586899139), StringTable.GetString(-586899111));
        }
    }

    private void HandleCancelAction()
    {
        // Cancel raises the same Confirmed event as OK but leaves the model's interval untouched.
        if (this.Confirmed != null)
        {
            this.Confirmed(this, null);
            WindowManager.HideTouchKeyboard();
        }
    }
    public event EventHandler<EventArgs> Confirmed;
    ViewModelBase.StringPairHandler cancelled;
    int? _interval;
    RelayCommand _okCommand;
    RelayCommand _cancelCommand;
    /// <summary>
    /// Lock-free add: the handler is combined with a snapshot and swapped in only if the field
    /// still holds that snapshot; if another thread changed the field meanwhile, CompareExchange
    /// returns the newer value and the loop retries with it.
    /// </summary>
    public void AddCancelled(ViewModelBase.StringPairHandler handler)
    {
        ViewModelBase.StringPairHandler current = this.cancelled;
        ViewModelBase.StringPairHandler previous;
        do
        {
            previous = current;
            ViewModelBase.StringPairHandler combined = (ViewModelBase.StringPairHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref this.cancelled, combined, previous);
        } while (current != previous);
    }
    public void RemoveCancelled(ViewModelBase.StringPairHandler handler)
    {
        // Uses the same retry loop as AddCancelled but removes the handler; removing a handler
        // that is not present leaves the list as it was.
        ViewModelBase.StringPairHandler current = this.cancelled;
        ViewModelBase.StringPairHandler previous;
        do
        {
            previous = current;
            ViewModelBase.StringPairHandler remaining = (ViewModelBase.StringPairHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref this.cancelled, remaining, previous);
        } while (current != previous);
    }
    public int? Interval
    {
        get
        {
            int? nullable;
            nullable = this._interval;
            return nullable;
        }
        set
        {
            // Notifies on every set, including the constructor's initial copy from the model.
            this._interval = value;
            base.OnPropertyChanged(StringTable.GetString(-586899158));
        }
    }
    public ICommand OkCommand
    {
        get
        {
            if (this._okCommand == null)
            {
                // Created once on first access and reused afterwards.
                this._okCommand = new RelayCommand(param => this.HandleOkAction());
            }
            return this._okCommand;
        }
    }
    public ICommand Cancel1
    {
        get
        {
            if (this._cancelCommand == null)
            {
                this._cancelCommand = new RelayCommand(param => this.HandleCancelAction());
            }
            return this._cancelCommand;
        }
    }
    public bool IsIntervalValid(int? interval)
    {
        int? nullable;
        nullable = interval;
        // Null maps to 0 through GetValueOrDefault, so only positive values pass: null, 0 and -5
        // fail, and 1 passes.
        return (nullable.GetValueOrDefault() > 0);

    }
}
