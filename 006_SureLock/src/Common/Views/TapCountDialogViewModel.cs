/*
 * View model for a dialog that edits the model's tap count. It loads the current count into a text
 * property, and OK parses and range-checks that text before writing it back, showing an error box
 * when it fails. OK and Cancel raise the closing event and hide the touch keyboard only when a
 * handler has been added through AddSaved.
 */
using System;
using SureLockWin8.Model;
using Utility.Common;
using System.Windows.Input;
using Utility.Logger;
using System.Windows;

public sealed class TapCountDialogViewModel : ViewModelBase
{
    #region DataMember
    public TapCountDialogViewModel(RootModel ssModel)
    {
        this.rootModel = ssModel;
        InitializeTapCount();
    }

    private event EventHandler<EventArgs> ClosingEvent;

    public void AddSaved(EventHandler<EventArgs> handler)
    {
        ClosingEvent += handler;
    }

    public void RemoveSaved(EventHandler<EventArgs> handler)
    {
        ClosingEvent -= handler;
    }

    private void InitializeTapCount()
    {
        // Holds the count as text so the bound box can take any input; parsing waits until OK.
        this.NumberOfTapsTextBox = rootModel.ssModel.NumberOfTaps.ToString();
    }
    #endregion DataMember

    #region WindowCommands
    /// <summary>
    /// Command that is executed on click of ok button
    /// </summary>
    private RelayCommand ok;

    public ICommand OK
    {
        get
        {
            if (ok == null)
            {
                ok = new RelayCommand(o => OkButton());
            }
            return ok;
        }
    }
    private void OkButton()
    {
        if (!ApplyTapCount())
        {
            System.Windows.MessageBox.Show(StringConstants.TapsErrorMessage, StringConstants.ErrorMessageHeader, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    // Sets a tap count of 4 to 60 and closes (no WPF here); false when the text is no such number.
    internal bool ApplyTapCount()
    {
        int numOfTaps;
        try
        {
            // Int32.Parse allows surrounding whitespace but throws on null, empty, non-numeric or
            // overflowing text. For example, " 7 " gives 7 and is saved, "3" and "61" fail the
            // range check, and "abc" throws.
            numOfTaps = Int32.Parse(NumberOfTapsTextBox);
            if (numOfTaps < 4 || numOfTaps > 60)
            {
                return false;
            }
            // The model is updated even without a subscriber; only closing and hiding the keyboard
            // depend on one.
            rootModel.ssModel.NumberOfTaps = numOfTaps;
            if (this.ClosingEvent != null)
            {
                this.ClosingEvent(this, null);
                WindowManager.HideTouchKeyboard();
            }
            return true;
        }
        catch (Exception)
        {
            // Any exception in the block, including one from the model setter or a closing
            // handler, also returns false, so the user then sees the tap error message.
            return false;
        }
    }

    /// <summary>
    /// Command that is executed on click of cancel button
    /// </summary>
    private RelayCommand cancel;

    public ICommand Cancel
    {
        get
        {
            if (cancel == null)
            {
                cancel = new RelayCommand(o => CancelButton());
            }
            return cancel;
        }
    }

    private void CancelButton()
    {
        if (this.ClosingEvent != null)
        {
            // Cancel leaves the model's tap count unchanged.
            this.ClosingEvent(this, null);
            WindowManager.HideTouchKeyboard();
        }
    }

    private string numberOfTapsTextBox;

    public string NumberOfTapsTextBox
    {
        get { return numberOfTapsTextBox; }
        set
        {
            numberOfTapsTextBox = value;
            OnPropertyChanged("NumberOfTapsTextBox");
        }
    }
    #endregion WindowCommands
}
