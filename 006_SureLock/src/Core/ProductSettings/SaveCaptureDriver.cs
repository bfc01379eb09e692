/*
 * View model for an export dialog. It holds the export file name, loaded from the model's ssModel
 * settings, and raises the export handlers when the Ok command runs.
 */
using System;
using System.Windows.Input;

using SureLockWin8.Model;

using Utility.Common;

/// <summary>
/// Export file view model
/// </summary>
public sealed class ExportViewModel : ViewModelBase
{
    private EventHandler<EventArgs> exportHandler;
    private string exportFileName;
    private RelayCommand okCommand;

    public ExportViewModel(RootModel rootModel)
    {
        this.rootModel = rootModel;
    }

    public void AddExportHandler(EventHandler<EventArgs> handler)
    {
        // Handlers are combined into one multicast delegate, so adding the same handler twice
        // makes it run twice.
        exportHandler += handler;
    }

    public void RemoveExportHandler(EventHandler<EventArgs> handler)
    {
        exportHandler -= handler;
    }

    /// <summary>
    /// Name of the export file
    /// </summary>
    public string ExportFileName
    {
        get { return exportFileName; }
        set
        {
            exportFileName = value;
            OnPropertyChanged(nameof(ExportFileName));
        }
    }

    /// <summary>
    /// Initialize the RootModel
    /// </summary>
    /// <param name="rootModel"></param>
    public void LoadExportSettings(RootModel rootModel)
    {
        this.rootModel = rootModel;
        // Goes through the property setter so bound views get a change notification.
        ExportFileName = this.rootModel.ssModel.ExportFileName;
    }

    /// <summary>
    /// OK Command
    /// </summary>
    public ICommand Ok
    {
        get
        {
            // The command is created on first read and reused afterwards.
            if (okCommand == null)
                okCommand = new RelayCommand(arg => this.OnOk());
            return okCommand;
        }
    }

    private void OnOk()
    {
        // Handlers receive this view model as sender and null EventArgs. With no handler added, Ok
        // does nothing.
        if (exportHandler != null)
            exportHandler(this, null);
    }
}
