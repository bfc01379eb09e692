/*
 * Backs an import dialog that takes a settings file path, either typed or picked with Browse, and
 * loads it into a new root model on a worker thread. OK raises ImportStarting and hands the path
 * to a SettingsImporter. Its completion callback, DoneClicked, swaps in the imported model, raises
 * BeforeImport and AfterImport, and reports the result through ImportFinished and StatusChanged.
 * The dialog's size follows the primary screen and is recomputed when display settings change.
 * Closed ends the dialog.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility;
using Utility.Common;
using Utility.Logger;
using MessageBox = System.Windows.Forms.MessageBox;

public sealed class ImportViewModel2 : ViewModelBase
{
    public event EventHandler<EventArgs> Closed;
    public event RootModelHandler BeforeImport;
    public event RootModelHandler AfterImport;
    public event StringPairHandler StatusChanged;
    public event EventHandler<EventArgs> ImportStarting;
    public event EventHandler<EventArgs> ImportFinished;

    public ImportViewModel2(RootModel model)
    {
        rootModel = model;
        doTextChanges();
        SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
    }

    private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
    {
        doTextChanges();
    }

    /// <summary>
    /// Scales the primary screen size by fixed ratios, with different divisors in landscape and
    /// portrait. For a 1920 by 1080 landscape screen, ViewWidth is 1920*900/1366 ≈ 1265 and
    /// ViewHeight is 1080*280/768 = 393.75. That gives a bottom button margin of 393.75*5/230 ≈
    /// 8.56.
    /// </summary>
    private void doTextChanges()
    {
        double Height = SystemParameters.PrimaryScreenHeight;
        double Width = SystemParameters.PrimaryScreenWidth;
        if (AppHelpers.IsLandscapeScreen())
        {
            ViewWidth = Width * 900 / 1366;
            ViewHeight = Height * 280 / 768;
        }
        else
        {
            ViewWidth = Width * 600 / 768;
            ViewHeight = Height * 280 / 1366;
        }
        ButtonMargin = new System.Windows.Thickness(0, 0, 0, ViewHeight * 5 / 230);
    }

    private System.Windows.Thickness _buttonMargin;
    private double _viewWidth;
    private double _viewHeight;

    public System.Windows.Thickness ButtonMargin
    {
        get { return _buttonMargin; }
        set
        {
            _buttonMargin = value;
            OnPropertyChanged("ButtonMargin");
        }
    }

    public double ViewWidth
    {
        get { return _viewWidth; }
        set
        {
            _viewWidth = value;
            OnPropertyChanged("ViewWidth");
        }
    }

    public double ViewHeight
    {
        get { return _viewHeight; }
        set
        {
            _viewHeight = value;
            OnPropertyChanged("ViewHeight");
        }
    }

    private ICommand _cancel;

    public ICommand Cancel
    {
        get { return _cancel ?? (_cancel = new RelayCommand(x => cancelClicked())); }
    }
   

    private void cancelClicked()
    {
        new EventArgs();
        fireCancelButtonEvent(true);
    }

    /// <summary>
    /// shouldFire only decides the args, so a handler can tell the two cases apart. True (user
    /// cancel) sends a new EventArgs; false (after an import or a blank name) sends null. Hiding
    /// the keyboard and unsubscribing from the static DisplaySettingsChanged event happen only when
    /// Closed has a listener.
    /// </summary>
    private void fireCancelButtonEvent(bool shouldFire)
    {
        EventArgs args = null;

        if (shouldFire)
            args = new EventArgs();

        if (Closed != null)
        {
            Closed(this, args);
            WindowManager.HideTouchKeyboard();
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }
    }

    private ICommand _oK;

    public ICommand OK
    {
        get { return _oK ?? (_oK = new RelayCommand(x => importSettings())); }
    }

    public void RaiseImportStarting()
    {
        if (ImportStarting != null)
        {
            ImportStarting(this, null);
        }
    }

    /// <summary>
    /// ImportFinished is raised before StatusChanged passes on the message and title. Both the
    /// blank-name failure and DoneClicked report through here.
    /// </summary>
    public void ShowMessage(string message, string title)
    {
        if (ImportFinished != null)
        {
            ImportFinished(this, null);
        }


        if (StatusChanged != null)
        {
            StatusChanged(message, title);
        }
    }

    private void importSettings()
    {
        // A blank or whitespace name never reaches the importer: the failure message is shown and
        // Closed fires with null args. Otherwise ImportStarting is raised on the calling thread,
        // and the import then runs on a new thread.
        if (!string.IsNullOrWhiteSpace(Filename))
        {
            RaiseImportStarting();

            var importThread = new Thread(ImportSettingsMethod);
            importThread.Start();
        }
        else
        {
            ShowMessage(Strings.error_NoFileNamed, Strings.txt_Failure);
            fireCancelButtonEvent(false);
        }
    }

    private void DoneClicked(object sender, bool closeOtherWindows, string message, RootModel model)
    {
        string title = Strings.txt_Failure;
        string msg = message;

        // On success the imported model replaces rootModel and is passed to BeforeImport, then
        // AfterImport, in that order. On failure the importer's message is shown under the failure
        // title. Either way, the handler then unhooks itself from a SettingsImporter sender so
        // that importer does not call it again.
        if (closeOtherWindows == true)
        {
            rootModel = model;
            if (BeforeImport != null)
            {
                BeforeImport(rootModel);
            }

            if (AfterImport != null)
            {
                AfterImport(rootModel);
            }

            title = Strings.txt_Done;
            msg =
        Strings.txt_ImportSettingsSuccessful ;
        }

        ShowMessage(msg, title);

        if (sender is SettingsImporter)
        {
            ((SettingsImporter)sender).RemoveImportCompleted(DoneClicked);
        }
    }

    private string _filename = Strings.default_Filename;

    public string Filename
    {
        get { return _filename; }
        set
        {
            _filename = value;
            OnPropertyChanged("Filename");
        }
    }


    private void Browse_FileNameClicked(object parameter)
    {
        try
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = Strings.txt_TextSurelockFilter;
            openFileDialog1.InitialDirectory = Constants.DefaultSettingPath;
            openFileDialog1.ShowDialog();

            // Filename changes only when the dialog gives a non-empty SafeFileName. Any exception
            // from the dialog is logged and swallowed, leaving Filename as it was.
            if (!openFileDialog1.SafeFileName.Equals(string.Empty))
            {
                Filename = openFileDialog1.FileName;
            }

        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }

    }

    private ICommand _browse;

    public ICommand Browse
    {
        get { return _browse ?? (_browse = new RelayCommand(Browse_FileNameClicked)); }
    }

    private void ImportSettingsMethod()
    {
        // Runs on the worker thread started by importSettings. Closed is raised from this thread
        // with null args once LoadFromPath returns.
        SettingsImporter importModel = new SettingsImporter(rootModel, false, false);
        importModel.AddImportCompleted(DoneClicked);
        importModel.LoadFromPath(Filename);
        fireCancelButtonEvent(false);
    }
}
