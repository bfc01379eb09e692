/*
 * View model for the export settings dialog. The constructor copies the export destination and
 * secret key from rootModel.ssModel.AnalyticsModel into a separate working AnalyticsModel, which
 * the bound properties edit. OK checks the key when the destination is SureLock_Server, copies the
 * working values back into the root model and raises the confirmed handler. Cancel raises the same
 * handler without copying anything back. Subscribers are added and removed through
 * compare-exchange loops rather than a lock.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SureLockWin8.ViewModel;
using Utility.Common;
using Utility.Logger;
using Utility.Model;
using Utility.Enum;

public sealed class ExportSettingsViewModel : ViewModelBase
{
    #region Members

    /// <summary>
    /// Raised with a null EventArgs after both OK and Cancel, so a subscriber cannot tell them
    /// apart from the arguments.
    /// </summary>
    EventHandler<EventArgs> ExportUpdatedHandler;
         
    /// <summary>
    /// Working copy that the dialog edits; nothing reaches rootModel until SaveDataInModel runs.
    /// </summary>
    public SureLockAnalyticsModel AnalyticsModel;
    private bool secretReadOnly;
    /// <summary>
    /// Backs SecretKeyCursor and holds a cursor name ("IBeam" or "Arrow"), not the key text.
    /// </summary>
    private string secretTextbox;
    private int _exportType;
    private RelayCommand _oKClick;
    private RelayCommand _cancelClick;
    private RelayCommand _launchKeyboard;

    #endregion

    #region Initialize

    public ExportSettingsViewModel(SureLockWin8.Model.RootModel rootModel)
    {            
        this.rootModel = rootModel;            
        // Must be created before LoadFromModel, because the exportType and SecretKeyTextBox
        // setters write into AnalyticsModel.
        AnalyticsModel = new SureLockAnalyticsModel();           
        LoadFromModel();
    }
    #endregion

    #region Events

    public void AddExportConfirmedHandler(EventHandler<EventArgs> handler)
    {
        // Compare-and-swap loop: build the combined delegate from the value just read, and store
        // it only if the field still holds that value. If another thread changed the field
        // meanwhile, CompareExchange returns the newer value and the loop retries from it.
        // Combining with a null field yields just the handler.
        EventHandler<EventArgs> exportUpdatedHandler = this.ExportUpdatedHandler; 
        EventHandler<EventArgs> prevExportUpdatedHandler;
        do 
        { 
            prevExportUpdatedHandler = exportUpdatedHandler; 
            EventHandler<EventArgs> newExportUpdatedHandler = (EventHandler<EventArgs>)System.Delegate.Combine(prevExportUpdatedHandler, handler); 
            exportUpdatedHandler = System.Threading.Interlocked.CompareExchange(ref ExportUpdatedHandler, newExportUpdatedHandler, prevExportUpdatedHandler); 
        } while (exportUpdatedHandler != prevExportUpdatedHandler);
    }

    #endregion

    #region Methods

    public void RemoveExportConfirmedHandler(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> exportUpdatedHandler = this.ExportUpdatedHandler;
        EventHandler<EventArgs> prevExportUpdatedHandler;
        do
        {
            prevExportUpdatedHandler = exportUpdatedHandler;
            // Delegate.Remove drops the last matching entry in the invocation list and returns the
            // list unchanged if the handler is not in it. The surrounding loop retries the same
            // way as in AddExportConfirmedHandler.
            EventHandler<EventArgs> newExportUpdatedHandler = (EventHandler<EventArgs>)System.Delegate.Remove(prevExportUpdatedHandler, handler);
            exportUpdatedHandler = System.Threading.Interlocked.CompareExchange(ref ExportUpdatedHandler, newExportUpdatedHandler, prevExportUpdatedHandler);
        } while (exportUpdatedHandler != prevExportUpdatedHandler);
    }

    public void LoadFromModel()
    {
        SureLockAnalyticsModel sourceModel = rootModel.ssModel.AnalyticsModel;
        // Goes through the exportType setter, so this also sets the read-only state and cursor of
        // the key box.
        this.exportType = (int)sourceModel.ExportTo;
        this.SecretKeyTextBox = sourceModel.AnalyticsSecretKey;
    }

    /// <summary>
    /// Change behavior according to ExportType "Stand-alone" or "SureLock Server"
    /// </summary>
    /// <param name="eType"></param>
    private void ChangeViewBehaviour(ExportType eType)
    {
        // Only SureLock_Server makes the key editable; every other export type locks it and shows
        // an arrow cursor.
        if (eType == ExportType.SureLock_Server)
        {
            this.SecretKeyReadOnly = false;
            this.SecretKeyCursor = "IBeam";                
        }
        else
        {
            this.SecretKeyReadOnly = true;
            this.SecretKeyCursor = "Arrow";
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Property to check if SecretKey textbox should be editable.
    /// </summary>
    public bool SecretKeyReadOnly
    {
        get
        {
            return secretReadOnly;
        }
        set
        {
            secretReadOnly = value;               
            OnPropertyChanged("SecretKeyReadOnly");
        }
    }

    /// <summary>
    /// Get or Set SecretKeyTextbox Cursor according to ExportType
    /// </summary>        
    public string SecretKeyCursor
    {
        get
        {
            return secretTextbox;
        }
        set
        {
            secretTextbox = value;                
            OnPropertyChanged("SecretKeyCursor");
        }
    }

    /// <summary>
    /// Get or Set ExportType 
    /// </summary>
    public int exportType
    {
        get { return _exportType; }
        set 
        { 
            // The raw int is stored even when it is not a defined ExportType. For example, 99 is
            // kept and announced, but AnalyticsModel.ExportTo and the key box state keep their
            // previous values.
            _exportType = value;

            if (Enum.IsDefined(typeof(ExportType), _exportType))
            {
                if (AnalyticsModel != null)
                {
                    AnalyticsModel.ExportTo = (ExportType)_exportType;
                    ChangeViewBehaviour(AnalyticsModel.ExportTo);
                }
            }
            OnPropertyChanged("exportType");
        }
    }

    /// <summary>
    /// Property to get or set SecretKey
    /// </summary>
    public string SecretKeyTextBox
    {
        get
        {
        // No backing field: reads and writes go straight to the working AnalyticsModel.
        return AnalyticsModel.AnalyticsSecretKey;
        }
        set
        {
            AnalyticsModel.AnalyticsSecretKey = value;
            OnPropertyChanged("SecretKeyTextBox");
        }
    }

    /// <summary>
    /// Command for Ok button
    /// </summary>
    public System.Windows.Input.ICommand Ok_Click
    {
        get
        {
            // Created once on first access, so later bindings get the same command instance.
            if (_oKClick == null)
                _oKClick = new RelayCommand((e) => okButton());

            return _oKClick;
        }
    }

    /// <summary>
    /// Dialog Ok button click Event
    /// </summary>
    private void okButton()
    {
        if (AnalyticsModel.ExportTo == ExportType.SureLock_Server)
        {
            // Whitespace-only input counts as empty; the dialog stays open and nothing is saved or
            // raised.
            if (string.IsNullOrWhiteSpace(SecretKeyTextBox))
            {
                Toast.ShowToast("Please enter SecretKey");
                return;
            }
        }

        this.SaveDataInModel();

        // Saving happens before subscribers are notified, so they see the updated root model.
        if (ExportUpdatedHandler != null)
            ExportUpdatedHandler(this, null);
    }

    /// <summary>
    /// Command for Cancel button
    /// </summary>
    public System.Windows.Input.ICommand Cancel_Click
    {
        get
        {
            if (_cancelClick == null)
                _cancelClick = new RelayCommand(cancelButton);

            return _cancelClick;
        }
    }

    /// <summary>
    /// Command for SecretKeyTextbox Touch
    /// </summary>
    public System.Windows.Input.ICommand LaunchKeyboard
    {
        get
        {
            if (_launchKeyboard == null)
                _launchKeyboard = new RelayCommand(launchKeyboard);

            return _launchKeyboard;
        }
    }

    private void launchTouchKeyboard()
    {
        // The touch keyboard opens only while the key box is editable, that is, only for
        // SureLock_Server.
        if (!this.SecretKeyReadOnly )
        {                
            WindowManager.LaunchTouchKeyboard(rootModel);                
        }
    }

    private void SaveDataInModel()
    {       
        // Copies back only the destination and key. Any other field of the working model is not
        // written to rootModel.
        rootModel.ssModel.AnalyticsModel.ExportTo=AnalyticsModel.ExportTo;
        rootModel.ssModel.AnalyticsModel.AnalyticsSecretKey=SecretKeyTextBox;

        // Always true for following entities when export location is SureLock Server.
        if (AnalyticsModel.ExportTo == ExportType.SureLock_Server)
        {
            rootModel.ssModel.AnalyticsModel.daysofWeek = new DaysofWeekModel(true, true, true, true, true, true, true);
            rootModel.ssModel.AnalyticsModel.ClearDataAfterExport = true;
        }
    }

    private void cancelButtonClick()
    {
        // Same handler and same arguments as the OK path, but nothing is saved.
        if (ExportUpdatedHandler != null)
            ExportUpdatedHandler(this, null);
    }  

    private void cancelButton(object obj)
    {
        cancelButtonClick();
    }

    private void launchKeyboard(object obj)
    {
        launchTouchKeyboard();
    }

    #endregion
}
