/*
 * Backs a summary page that reports whether the product is licensed and lets the user switch the
 * ExportActivationCode flag on the root model. The constructor sets the parent window's title to
 * "Summary" and styles the export option from the license state. Done saves the whole root model
 * to file, then Finish restores the parent title and raises Finished.
 */
using System;
using System.Windows.Input;
using SureLockWin8.Model;
using Utility.Common;

public sealed class ExportViewModel4 : ViewModelBase, IViewModel
{
    public event EventHandler<EventArgs> Finished;
    private ICommand _oKCommand;
    private MainMenuViewModel _previousWindow;
    private ICommand _cancelButtonCommand;
    private string _prevTitle;
    private string _exportOptionTextColor;
    private string _exportBackground;
    private bool _exportEnable;

    public ExportViewModel4(RootModel model, MainMenuViewModel previousWindow)
    {
        rootModel = model;
        if (previousWindow != null)
        {
            _previousWindow = previousWindow;
            _prevTitle = previousWindow.TitleText;
            previousWindow.TitleText = "Summary";
        }

        // This runs only here, so the colours and ExportEnable reflect isLicensed as it was when
        // the page was built. A later licence change does not update them.
        doLicenseCheck();

    }

    private void doLicenseCheck()
    {
        // Licensed gives a white background, black text and ExportEnable true. Otherwise the view
        // gets grey colour strings and ExportEnable false.
        if (rootModel.isLicensed)
        {
            ExportBackground = "White";
            ExportOptionTextColor = "Black";
            ExportEnable = true;
        }
        else
        {
            ExportBackground = "#ffcccccc";
            ExportOptionTextColor = "#ff999999";
            ExportEnable = false;
        }
    }

    public string Summary
    {
        get
        {
            return rootModel.isLicensed
                       ? "All Features are Activated."
                       : "No Features are Activated.";
        }
        
    }

    public bool ExportActivationCode
    {
        get { return rootModel.ExportActivationCode; }
        set
        {
            rootModel.ExportActivationCode = value;
            OnPropertyChanged("ExportActivationCode");
        }
    }

    public string ExportOptionTextColor
    {
        get { return _exportOptionTextColor; }
        set
        {
            _exportOptionTextColor = value;
            OnPropertyChanged("ExportOptionTextColor");
        }
    }

    public string ExportBackground
    {
        get { return _exportBackground; }
        set
        {
            _exportBackground = value;
            OnPropertyChanged("ExportBackground");
        }
    }

    public bool ExportEnable
    {
        get { return _exportEnable; }
        set
        {
            _exportEnable = value;
            OnPropertyChanged("ExportEnable");
        }
    }

    public ICommand Listview_ExportActivationCode
    {
        // _cancelButtonCommand holds the export toggle. Each click flips
        // rootModel.ExportActivationCode in memory, and the change is written to file only when
        // Done runs.
        get { return _cancelButtonCommand ?? (_cancelButtonCommand = new RelayCommand(x => ExportActivationCodeClicked())); }
    }

    private void ExportActivationCodeClicked()
    {
        ExportActivationCode = !ExportActivationCode;
    }

    public ICommand Done
    {
        get { return _oKCommand ?? (_oKCommand = new RelayCommand(DonePerformAction)); }
    }

    /// <summary>
    /// Being public, it lets callers close the page without the save that Done performs. With no
    /// previous window only Finished is raised, and its event args are null.
    /// </summary>
    public void Finish()
    {
        if (_previousWindow != null)
        {
            _previousWindow.TitleText = _prevTitle;
        }

        if (Finished != null)
        {
            Finished(this, null);
        }
    }

    private void donePerformAction()
    {
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        Finish();
    }

    private void DonePerformAction(object parameter)
    {
        donePerformAction();
    }
    
}
