using System;
using System.Windows.Input;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Enum;

/// <summary>
/// Volume settings of the SureLock settings list: volume and mute buttons on the taskbar, minimum and maximum volume
/// (entered in a SettingsDialogViewModel).
/// </summary>
public sealed class VolumeSettingsViewModel : ViewModelBase
{
    private readonly MainMenuViewModel mainMenu;
    private readonly string previousTitle;
    private SettingsDialogViewModel volumeLevelViewModel;
    private RelayCommand volumeButtonCommand;
    private RelayCommand muteButtonCommand;
    private RelayCommand minVolumeCommand;
    private RelayCommand maxVolumeCommand;
    private RelayCommand doneCommand;

    public event EventHandler<EventArgs> StateChanged;

    public VolumeSettingsViewModel(RootModel model, MainMenuViewModel mainMenu)
    {
        rootModel = model;
        this.mainMenu = mainMenu;
        if (mainMenu != null)
        {
            previousTitle = mainMenu.TitleText;
            mainMenu.TitleText = "Volume Settings";
        }
    }

    public bool VolumeButton
    {
        get { return rootModel.ssModel.VolumeSettingsModel.VolumeButton; }
        set { rootModel.ssModel.VolumeSettingsModel.VolumeButton = value; OnPropertyChanged("VolumeButton"); }
    }

    public bool MuteButton
    {
        get { return rootModel.ssModel.VolumeSettingsModel.MuteButton; }
        set { rootModel.ssModel.VolumeSettingsModel.MuteButton = value; OnPropertyChanged("MuteButton"); }
    }

    public string MinVolumeSummary
    {
        get { return rootModel.ssModel.VolumeSettingsModel.MinVolumeLevel + "%"; }
    }

    public string MaxVolumeSummary
    {
        get { return rootModel.ssModel.VolumeSettingsModel.MaxVolumeLevel + "%"; }
    }

    public SettingsDialogViewModel VolumeLevelViewModel
    {
        get { return volumeLevelViewModel; }
        set { volumeLevelViewModel = value; OnPropertyChanged("VolumeLevelViewModel"); }
    }

    public ICommand ListView_VolumeButton
    {
        get { return volumeButtonCommand ?? (volumeButtonCommand = new RelayCommand(param => VolumeButton = !VolumeButton)); }
    }

    public ICommand ListView_MuteButton
    {
        get { return muteButtonCommand ?? (muteButtonCommand = new RelayCommand(param => MuteButton = !MuteButton)); }
    }

    public ICommand ListView_MinVolume
    {
        get { return minVolumeCommand ?? (minVolumeCommand = new RelayCommand(param => ShowVolumeLevel("Minimum Volume", ViewType.MinVolume))); }
    }

    public ICommand ListView_MaxVolume
    {
        get { return maxVolumeCommand ?? (maxVolumeCommand = new RelayCommand(param => ShowVolumeLevel("Maximum Volume", ViewType.MaxVolume))); }
    }

    public ICommand Done
    {
        get { return doneCommand ?? (doneCommand = new RelayCommand(param => Close())); }
    }

    private void ShowVolumeLevel(string title, ViewType viewType)
    {
        var dialog = new SettingsDialogViewModel(rootModel, title, viewType);
        dialog.Closed += (sender, e) =>
        {
            VolumeLevelViewModel = null;
            OnPropertyChanged("MinVolumeSummary");
            OnPropertyChanged("MaxVolumeSummary");
        };
        VolumeLevelViewModel = dialog;
    }

    private void Close()
    {
        if (mainMenu != null)
            mainMenu.TitleText = previousTitle;
        if (StateChanged != null)
            StateChanged(this, EventArgs.Empty);
    }
}
