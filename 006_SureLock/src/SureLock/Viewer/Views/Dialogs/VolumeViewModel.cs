/*
 * Drives a level slider and a toggle button that act on display brightness through
 * DisplayBrightness. Slider bounds and mute-button state come from the volume settings model. The
 * starting level is read on a background thread and pushed to the UI through the dispatcher.
 * Setting Value clears the dimmed state, applies the percentage and refreshes the icon. The toggle
 * flips the dimmed state and refreshes the icon, which shows one of two image paths depending on
 * whether the display is dimmed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using SureLockWin8.Model;
using System.Threading;
using Utility.Common;
using System.Windows.Media;
using Utility;
using Utility.Logger;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Media.Imaging;
public sealed class VolumeViewModel : ViewModelBase
{

    private int VolumeValue;

    private ImageSource volumeIconValue;
    
   
    private Utility.Common.RelayCommand muteClick;

    public VolumeViewModel(RootModel rootmodel)
    {        
        LoadVolumeLevel();
        this.rootModel = rootmodel;
    }

    /// <summary>
    /// Reads the current level in the background and refreshes the icon
    /// </summary>
    private void LoadVolumeLevel()
    {
        // The read runs off the UI thread. The field is set on the dispatcher and Value is
        // notified without going through its setter, so loading does not write the level back.
        new Thread(() =>
        {
            int level = DisplayBrightness.GetBrightnessPercent();
            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                VolumeValue = level;
                OnPropertyChanged("Value");
            }));
            UpdateVolumeIcon();
        }).Start();
    }

    /// <summary>
    /// Sets the icon that matches the mute state
    /// </summary>
    public void UpdateVolumeIcon()
    {
        // Starts true so the icon is set when there is none yet, when it is not a BitmapImage, or
        // when the comparison throws.
        bool needsIconUpdate = true;
        string iconPath = null;
        if (DisplayBrightness.IsDimmed())
        {
            iconPath = StringTable.Get(-586920769);
        }
        else
        {
            iconPath = StringTable.Get(-586918961);
        }

        if (VolumeIcon != null)
        {
            BitmapImage currentImage = VolumeIcon as BitmapImage;
            if (currentImage != null)
            {
                try
                {
                    // The existing image belongs to the UI thread, so its source is read there.
                    // This method is also called from the loading thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        needsIconUpdate = !currentImage.UriSource.OriginalString.Equals(iconPath);
                    }));
                }
                catch (Exception ex)
                {
                    Utility.Logger.Logger.LogException(ex);
                }
            }
        }

        // The image is replaced only if the path differs and the file exists; otherwise the
        // current icon stays.
        if (needsIconUpdate && System.IO.File.Exists(iconPath))
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                VolumeIcon = new BitmapImage(new Uri(iconPath, UriKind.RelativeOrAbsolute));
            }));
        }

        WindowManager.RefreshMainWindow();
    }

    /// <summary>
    /// Applies the selected level and unmutes if needed
    /// </summary>
    private void ApplyVolumeLevel()
    {
        // Any level change first leaves the dimmed state, then sets the percentage.
        if (DisplayBrightness.IsDimmed())
        {
            DisplayBrightness.SetDimmed(false);
        }
        DisplayBrightness.SetBrightnessPercent(Value);
        UpdateVolumeIcon();
    }
     
    public ICommand MuteClick
    {
        get
        {
            if (muteClick == null)
            {
                muteClick = new Utility.Common.RelayCommand(MuteClick_Click);
            }

            return muteClick;
        }
    }

    public int Value
    {
        get
        {
            return VolumeValue;
        }
        set
        {
            // Stores the value before applying it, because ApplyVolumeLevel reads Value.
            VolumeValue = value;
            ApplyVolumeLevel();
            OnPropertyChanged("Value");
        }
    }

    public int MinVolume
    {
        get
        {
            return rootModel.ssModel.VolumeSettingsModel.MinVolumeLevel;
        }
    }

    public int MaxVolume
    {
        get
        {
            return rootModel.ssModel.VolumeSettingsModel.MaxVolumeLevel;
        }
    }

    public bool MuteButtonEnabled
    {
        get
        {
            return rootModel.ssModel.VolumeSettingsModel.MuteButton;
        }
    }
    
    public ImageSource VolumeIcon
    {
        get
        {
            return volumeIconValue;
        }
        set
        {
            volumeIconValue = value;
            OnPropertyChanged("VolumeIcon");
        }
    }

    /// <summary>
    /// Handles the click on mute command
    /// </summary>
    /// <param name="sender"></param>
    private void MuteClick_Click(object sender)
    {
        DisplayBrightness.ToggleDimming();
        UpdateVolumeIcon();
    }
}
