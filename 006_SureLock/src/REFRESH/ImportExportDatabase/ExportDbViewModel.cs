using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Enum;
using Utility.Logger;

/// <summary>
/// This class represents the ViewModel for the Export Database View.
/// </summary>
public sealed class ExportViewModel2 : ViewModelBase
{
    /// <summary>
    /// The handlers notified when the dialog window is closed.
    /// </summary>
    private EventHandler closeExecuted;

    #region Constructor

    /// <summary>
    /// Initialises and instance of the ExportViewModel2 class.
    /// </summary>
    public ExportViewModel2()
    {
        RefreshViewHeightWidth();
        // SystemEvents is static and keeps this instance reachable through the handler until
        // CloseExportDb removes it.
        Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
    }

    /// <summary>
    /// The chained constructor sizes the view before rootModel is set, so sizing must not depend on
    /// the model.
    /// </summary>
    public ExportViewModel2(RootModel model) : this()
    {
        rootModel = model;
    }
    #endregion Constructor

    /// <summary>
    /// Adds a handler notified when the dialog window is closed.
    /// </summary>
    public void AddClosedHandler(EventHandler handler)
    {
        closeExecuted += handler;
    }

    /// <summary>
    /// Removes a handler notified when the dialog window is closed.
    /// </summary>
    public void RemoveClosedHandler(EventHandler handler)
    {
        closeExecuted -= handler;
    }

    #region Properties

    /// <summary>
    /// The 'ButtonMargin' property.
    /// </summary>
    public Thickness ButtonMargin
    {
        get
        {
            return buttonMargin;
        }
        set
        {
            buttonMargin = value;
            OnPropertyChanged("ButtonMargin");
        }
    }
    /// <summary>
    /// The 'ViewWidth' property.
    /// </summary>
    public double ViewWidth
    {
        get { return viewWidth; }
        set
        {
            viewWidth = value;
            OnPropertyChanged("ViewWidth");
        }
    }

    /// <summary>
    /// The 'ViewHeight' property.
    /// </summary>
    public double ViewHeight
    {
        get { return viewHeight; }
        set
        {
            viewHeight = value;
            OnPropertyChanged("ViewHeight");
        }
    }

    /// <summary>
    /// The 'OK' command.
    /// </summary>
    public ICommand OK
    {
        get
        {
            // The command is created on first read and the same instance is returned afterwards.
            if (ok == null)
                ok = new RelayCommand(Export);
            return ok;
        }
    }

    /// <summary>
    /// The 'Export File' path.
    /// </summary>
    public string ExportFile
    {
        get
        {
            return exportFile;
        }
        set
        {
            exportFile = value;
            OnPropertyChanged("ExportFile");
        }
    }

    /// <summary>
    /// Whether the parent view is enabled.
    /// </summary>
    public bool ParentEnabled
    {
        get
        {
            return ParentEnabledFlag;
        }
        set
        {
            ParentEnabledFlag = value;
            // The changed-property name is looked up rather than written out, so bindings to
            // ParentEnabled update only if the looked-up name equals "ParentEnabled".
            OnPropertyChanged(StringTable.Get(-586895978));
        }
    }

    private void Export(object param)
    {
        try
        {
            // An existing file is never overwritten directly; the export then runs from the
            // confirmation's OK handler instead.
            if (File.Exists(ExportFile))
            {
                ShowConfirmationBox();
            }
            else
            {
                bool isExportPasswordSucess = AnalyticsExporter.ExportPasswordFile(rootModel, ExportFile);
                ShowMessageBox(isExportPasswordSucess);
            }
        }
        catch (Exception exception)
        {
            // Exceptions are only logged: no message box is shown, so the dialog stays open with
            // the parent still enabled.
            Logger.LogException(exception);
        }
    }

    /// <summary>
    /// Displays a warning to user that file already exists and if he wants to overwrite.
    /// </summary>
    private void ShowConfirmationBox()
    {
        // Assigning the property registers the OK handler, and each prompt gets a fresh instance,
        // so handlers do not pile up on one object.
        confirmationViewModel = new ConfirmationViewModel();
        confirmationViewModel.Title = StringTable.Get(-586891778);
        confirmationViewModel.Message = StringTable.Get(-586889681) + ExportFile + StringTable.Get(-586892277);
        ConfirmationViewVisible = Visibility.Visible;
        // The parent stays disabled until the confirmation handler sets ParentEnabled back to
        // true.
        ParentEnabled = false;
    }

    /// <summary>
    /// Displays a message to user with the status of the export and once user press OK
    /// it closes the view.
    /// </summary>
    /// <param name="sucess">Flag indicates database is sucessfully exported.</param>
    private void ShowMessageBox(bool sucess)
    {
        messageBoxViewModel = new MessageBoxViewModel();
        messageBoxViewModel.Title = StringTable.Get(-586891778);
        if (sucess)
            messageBoxViewModel.Message = ExportFile + "TXT_EXPORT_SUCCESS";
        else
            messageBoxViewModel.Message = "TXT_EXPORT_FAILURE";
        ParentEnabled = false;
        MessageBoxVisible = Visibility.Visible;
    }
    #region Events

    /// <summary>
    /// The 'CloseClick' property.
    /// </summary>
    public ICommand Cancel
    {
        get
        {
            if (cancel == null)
                cancel = new RelayCommand(param => CloseExportDb());
            return cancel;
        }
    }

    /// <summary>
    /// The 'Browse' command.
    /// </summary>
    public ICommand Browse
    {
        get
        {
            if (browse == null)
                browse = new RelayCommand(param => BrowseFile());
            return browse;
        }
    }

    /// <summary>
    /// The 'Message Box' object.
    /// </summary>
    public ConfirmationViewModel confirmationViewModel
    {
        get { return confirmationLabelViewModel; }
        set
        {
            confirmationLabelViewModel = value;
            // Visibility and the parent state are restored on every outcome, not only when the
            // export runs.
            confirmationLabelViewModel.AddOkButtonCommandExecuted(new EventHandler(delegate(object sender, EventArgs args)
                {
                    ParentEnabled = true;
                    ConfirmationViewVisible = Visibility.Collapsed;
                    //if okbutton pressed then only export file 
                    if (null != args)
                    {
                        bool sucess = AnalyticsExporter.ExportPasswordFile(rootModel, ExportFile);
                        ShowMessageBox(sucess);
                    }
                }));
            OnPropertyChanged("confirmationViewModel");
        }
    }

    /// <summary>
    /// The 'Message Box' object.
    /// </summary>
    public MessageBoxViewModel messageBoxViewModel
    {
        get { return messageLabelViewModel; }
        set
        {
            messageLabelViewModel = value;
            // Whatever the export result, dismissing this box ends in CloseExportDb, which closes
            // the whole dialog.
            messageLabelViewModel.AddCompleted(new EventHandler<EventArgs>(MessageLabelViewModel_OkButtonCommandExecuted));
            OnPropertyChanged("messageBoxViewModel");
        }
    }

    /// <summary>
    /// This method calls when user clicks OK button in message box and closes the dialog.
    /// </summary>
    /// <param name="sender">The sender of event.</param>
    /// <param name="e">The arguments for the event.</param>
    private void MessageLabelViewModel_OkButtonCommandExecuted(object sender, EventArgs e)
    {
        MessageBoxVisible = Visibility.Collapsed;
        ParentEnabled = true;
        CloseExportDb();
    }

    /// <summary>
    /// Show the confirmation view is displayed or not.
    /// </summary>
    public Visibility ConfirmationViewVisible
    {
        get
        {
            return confirmationViewVisibility;
        }
        set
        {
            confirmationViewVisibility = value;
            OnPropertyChanged("ConfirmationViewVisible");
        }
    }

    /// <summary>
    /// The boolean property to show or hide the message.
    /// </summary>
    public Visibility MessageBoxVisible
    {
        get
        {
            return messageBoxVisibility;
        }
        set
        {
            messageBoxVisibility = value;
            OnPropertyChanged("MessageBoxVisible");
        }
    }

    #endregion Events

    #endregion Properties

    #region Methods

    /// <summary>
    /// Sets the 'Export File' property with the dialog opened by 'SaveFileDialog'.
    /// </summary>
    private void BrowseFile()
    {
        try
        {
            saveFileDialog = new SaveFileDialog();
            // The filter lists only .txt files; it does not add an extension to a typed name.
            saveFileDialog.Filter = "Database file | *.txt";
            saveFileDialog.InitialDirectory = StringTable.Get(-586899173);
            saveFileDialog.ShowDialog();
              

            // The dialog result is not checked; a cancelled fresh dialog leaves SafeFileName
            // empty, so ExportFile keeps its previous value.
            if (!saveFileDialog.SafeFileName.Equals(string.Empty))
            {
                ExportFile = saveFileDialog.FileName;
            }
        }
        catch (Exception exception)
        {
            Logger.LogException(exception);
        }
    }

    /// <summary>
    /// Notifies when the 'OK' button or the close dialog window button is pressed.
    /// </summary>
    private void CloseExportDb()
    {
        // Close handlers receive null event args, and the touch keyboard is hidden only when at
        // least one handler is attached.
        if (null != closeExecuted)
        {
            closeExecuted(this, null);
            WindowManager.HideTouchKeyboard();
        }
        // The unsubscribe runs even with no close handlers, so display changes never resize a
        // closed dialog.
        Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
    }

    /// <summary>
    /// Event raised when some change has happended to the screen dimension.
    /// </summary>
    /// <param name="sender">The object raising the event.</param>
    /// <param name="e">The argument for the event.</param>
    private void SystemEvents_DisplaySettingsChanged(object sender, System.EventArgs e)
    {
        RefreshViewHeightWidth();
    }

    /// <summary>
    /// Refreshes the View's Height and Width 
    /// </summary>
    private void RefreshViewHeightWidth()
    {
        double screenHeight = SystemParameters.PrimaryScreenHeight;
        double screenWidth = SystemParameters.PrimaryScreenWidth;
        // Landscape scales from a 1366x768 reference, portrait from 768x1366. For example,
        // 1920x1080 landscape gives a width of about 1265 and a height of 393.75.
        if (AppHelpers.IsLandscapeScreen())
        {
            ViewWidth = screenWidth * 900 / 1366;
            ViewHeight = screenHeight * 280 / 768;
        }
        else
        {
            ViewWidth = screenWidth * 600 / 768;
            ViewHeight = screenHeight * 280 / 1366;
        }
        // The bottom margin is 5/220 of the view height; a height of 393.75 gives about 8.95.
        ButtonMargin = new Thickness(0, 0, 0, ViewHeight * 5 / 220);
    }
    #endregion Methods

    #region Fields

    /// <summary>
    /// ParentEnabled writes through this field; assigning the field directly raises no change
    /// notification. It starts true, so the parent begins enabled.
    /// </summary>
    public bool ParentEnabledFlag = true;
    private ICommand ok;
    private ICommand browse;
    private ICommand cancel;
    private SaveFileDialog saveFileDialog;
    private double viewWidth;
    private double viewHeight;
    private string exportFile;
    /// <summary>
    /// Both overlays start collapsed and become visible only through ShowConfirmationBox or
    /// ShowMessageBox.
    /// </summary>
    private Visibility confirmationViewVisibility = Visibility.Collapsed;
    private ConfirmationViewModel confirmationLabelViewModel;
    private MessageBoxViewModel messageLabelViewModel;
    private Visibility messageBoxVisibility = Visibility.Collapsed;
    private Thickness buttonMargin;
    #endregion Fields
}
