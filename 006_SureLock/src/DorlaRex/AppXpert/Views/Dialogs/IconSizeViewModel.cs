/*
 * Backs a dialog that picks the browser's default zoom level from four presets or a custom value.
 * The constructor maps the stored DefaultZoomLevel to one of five bool flags bound to radio
 * buttons, then sizes the view to the screen. A preset command writes its level into rootModel,
 * saves the model to file, and raises the size-changed handler with the level, then the closed
 * handler. The custom command instead opens a ZoomInputViewModel overlay, disables the parent and
 * shows the touch keyboard. That state lasts until the overlay reports cancel or apply.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility.Common;


public sealed class IconSizeViewModel : ViewModelBase
{

    /// <summary>
    /// Closed notification. It is raised after a preset is saved, on Cancel, and when the custom
    /// overlay applies.
    /// </summary>
    private EventHandler<EventArgs> OnShowIconSizeViewChangedEvent;

    /// <summary>
    /// Receives the new DefaultZoomLevel after a preset is chosen and the model is saved.
    /// </summary>
    private IntHandler OnshowIconSizeViewChanged;

    public IconSizeViewModel(RootModel rootmodel)
    {

    
        this.rootModel = rootmodel;
    
        // Maps the stored level to a button index: 50→0, 100→1, 200→2, 400→3. Any other level,
        // such as 150, goes to 4 and checks Custom.
        switch (rootModel.browserSettings.DisplaySettingsModel.DefaultZoomLevel)
        {
            case 50:
                IconRadioButtonChecked(0);
                break;
            case 200:
                IconRadioButtonChecked(2);
                break;
            case 400:
                IconRadioButtonChecked(3);
                break;
            case 100:
                IconRadioButtonChecked(1);
                break;
            default:
                IconRadioButtonChecked(4);
                break;
        }

        SetViewSizeAndPosition();
        // Recomputes the size whenever display settings change, for example after the screen is
        // rotated.
        SystemEvents.DisplaySettingsChanged += (s, e) => SetViewSizeAndPosition();
    }

    /// <summary>
    /// Handlers are kept in a private delegate, so outside code can subscribe but only this class
    /// raises it.
    /// </summary>
    public void AddClosedHandler(EventHandler<EventArgs> handler)
    {
        OnShowIconSizeViewChangedEvent += handler;
    }

    public void RemoveClosedHandler(EventHandler<EventArgs> handler)
    {
        OnShowIconSizeViewChangedEvent -= handler;
    }

    public void AddSizeChangedHandler(IntHandler handler)
    {
        OnshowIconSizeViewChanged += handler;
    }

    public void RemoveSizeChangedHandler(IntHandler handler)
    {
        OnshowIconSizeViewChanged -= handler;
    }

    public string IconSizeViewTitle
    {
        get
        {
            return Utility.Common.Strings.IconSize;
        }
    }

    /// <summary>
    /// Scales a 900x500 box laid out for a 1366x768 landscape screen, or a 600x500 box for a
    /// 768x1366 portrait screen, to the current primary screen. Example: a 1920x1080 landscape
    /// screen gives 1920*900/1366 ≈ 1265 wide and 1080*500/768 ≈ 703 high.
    /// </summary>
    private void SetViewSizeAndPosition()
    {
        double primaryScreenHeight2 = System.Windows.SystemParameters.PrimaryScreenHeight;
        double primaryScreenWidth2 = System.Windows.SystemParameters.PrimaryScreenWidth;
        if (AppHelpers.IsLandscapeScreen())
        {
            ViewWidth = primaryScreenWidth2 * 900 / 1366;
            ViewHeight = primaryScreenHeight2 * 500 / 768;
        }
        else
        {
            ViewWidth = primaryScreenWidth2 * 600 / 768;
            ViewHeight = primaryScreenHeight2 * 500 / 1366;
        }
    }

    private double viewWidth;
    public double ViewWidth
    {
        get
        {
            return viewWidth;
        }
        set
        {
            viewWidth = value;
            OnPropertyChanged("ViewWidth");
        }
    }

    private double viewHeight;
    public double ViewHeight
    {
        get
        {
            return viewHeight;
        }
        set
        {
            viewHeight = value;
            OnPropertyChanged("ViewHeight");
        }
    }

    /// <summary>
    /// Sets only the flag for the given index. Index 1, and any index outside 0 to 4, falls to
    /// Medium. No other flag is cleared here.
    /// </summary>
    void IconRadioButtonChecked(int iconValue)
    {
        switch (iconValue)
        {
            case 0:
                Small = true;
                break;
            case 2:
                Large = true;
                break;
            case 3:
                ExtraLarge = true;
                break;
            case 4:
                Custom = true;
                break;
            default:
                Medium = true;
                break;
        }
    }

    private bool small;
    public bool Small
    {
        get
        {
            return small;
        }
        set
        {
            small = value;
            OnPropertyChanged("Small");
        }
    }

    private bool medium;
    public bool Medium
    {
        get
        {
            return medium;
        }
        set
        {
            medium = value;
            OnPropertyChanged("Medium");
        }
    }

    private bool large;
    public bool Large
    {
        get
        {
            return large;
        }
        set
        {
            large = value;
            OnPropertyChanged("Large");
        }
    }

    private bool extraLarge;
    public bool ExtraLarge
    {
        get
        {
            return extraLarge;
        }
        set
        {
            extraLarge = value;
            OnPropertyChanged("ExtraLarge");
        }
    }

    private bool custom;
    public bool Custom
    {
        get
        {
            return custom;
        }
        set
        {
            custom = value;
            OnPropertyChanged("Custom");
        }
    }

    /// <summary>
    /// Each command is built on first access and then cached, so every binding gets the same
    /// instance.
    /// </summary>
    private Utility.Common.RelayCommand radioButtonSmall;
    public ICommand RadioButton_Small
    {
        get
        {
            if (radioButtonSmall == null)
            {
                radioButtonSmall = new Utility.Common.RelayCommand(RadioButtonSmall_Click);
            }
            return radioButtonSmall;
        }
    }

    private Utility.Common.RelayCommand radioButtonMedium;
    public ICommand RadioButton_Medium
    {
        get
        {
            if (radioButtonMedium == null)
            {
                radioButtonMedium = new Utility.Common.RelayCommand(RadioButtonMedium_Click);
            }
            return radioButtonMedium;
        }
    }

    private Utility.Common.RelayCommand radionButtonLarge;
    public ICommand RadioButton_Large
    {
        get
        {
            if (radionButtonLarge == null)
            {
                radionButtonLarge = new Utility.Common.RelayCommand(RadioButtonLarge_Click);
            }
            return radionButtonLarge;
        }
    }

    private Utility.Common.RelayCommand radioButtonExtraLarge;
    public ICommand RadioButton_ExtraLarge
    {
        get
        {
            if (radioButtonExtraLarge == null)
            {
                radioButtonExtraLarge = new Utility.Common.RelayCommand(RadioButtonExtraLarge_Click);
            }
            return radioButtonExtraLarge;
        }
    }

    private Utility.Common.RelayCommand radioButtonCustom;
    public ICommand RadioButton_Custom
    {
        get
        {
            if (radioButtonCustom == null)
            {
                radioButtonCustom = new Utility.Common.RelayCommand(RadioButtonCustom_Click);
            }
            return radioButtonCustom;
        }
    }


    /// <summary>
    /// The presets map to zoom levels 50, 100, 200 and 400, and each one goes through
    /// ZoomLevelChecked.
    /// </summary>
    private void RadioButtonSmall_Click(object sender)
    {
        ZoomLevelChecked(50);
    }
    /// <summary>
    /// Sets the Small flag and writes the level into the shared browser settings. It then saves and
    /// notifies through IconSizeChanged.
    /// </summary>
    private void ZoomLevelChecked(int zoomLevel)
    {
        this.Small = true;
        rootModel.browserSettings.DisplaySettingsModel.DefaultZoomLevel = zoomLevel;
        IconSizeChanged();
    }

    private void RadioButtonMedium_Click(object sender)
    {
        ZoomLevelChecked(100);
    }

    private void RadioButtonLarge_Click(object sender)
    {
        ZoomLevelChecked(200);
    }

    private void RadioButtonExtraLarge_Click(object sender)
    {

        ZoomLevelChecked(400);
    }

    /// <summary>
    /// Writes no level here. It only checks Custom and opens the overlay.
    /// </summary>
    private void RadioButtonCustom_Click(object sender)
    {
        RadioButtonCustomChecked();
    }
    private void RadioButtonCustomChecked()
    {
        this.Custom = true;
        CustomIconSizeViewClicked();
    }

    
    /// <summary>
    /// Public field behind customIconSizeViewModel. Writing the field directly raises no change
    /// notification.
    /// </summary>
    public ZoomInputViewModel customViewModel;

    public ZoomInputViewModel customIconSizeViewModel
    {
        get { return customViewModel; }
        set { customViewModel = value; OnPropertyChanged("customIconSizeViewModel"); }
    }

    private Utility.Common.RelayCommand cancel;
    public ICommand Cancel
    {
        get
        {
            if (cancel == null)
            {
                cancel = new Utility.Common.RelayCommand(CancelButton_Click);
            }
            return cancel;
        }
    }


    /// <summary>
    /// Raises only the closed notification. Nothing is saved and the stored level is unchanged.
    /// </summary>
    private void CancelButton_Click(object sender)
    {
        CustomIconSizeViewClosed();
    }
    
    /// <summary>
    /// Saves the settings and notifies that the view is closed.
    /// </summary>
    private void IconSizeChanged()
    {
        // Saving comes first, so listeners are notified only after the save call returns.
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);

        if (OnshowIconSizeViewChanged != null)
        {
            // Passes the level just stored, for example 200 after Large.
            this.OnshowIconSizeViewChanged(rootModel.browserSettings.DisplaySettingsModel.DefaultZoomLevel);
        }

        if (OnShowIconSizeViewChangedEvent != null)
        {
            this.OnShowIconSizeViewChangedEvent(this, null);
        }
    }

    
    private void CustomIconSizeViewClosed()
    {
        if (OnShowIconSizeViewChangedEvent != null)
        {
            this.OnShowIconSizeViewChangedEvent(this, null);
        }
    }

    /// <summary>
    /// The overlay starts hidden. CustomIconSizeViewClicked shows it, and the cancel and apply
    /// handlers hide it again.
    /// </summary>
    private Visibility customIconSizeViewVisibleValue = Visibility.Collapsed;

    public Visibility customIconSizeViewVisible
    {
        get { return customIconSizeViewVisibleValue; }
        set { customIconSizeViewVisibleValue = value; OnPropertyChanged("customIconSizeViewVisible"); }

    }


    /// <summary>
    /// Each call builds a fresh ZoomInputViewModel over the same rootModel and subscribes to its
    /// CancelRequested and Applied events. The local variable shares the property's name, so the
    /// this. prefix is what assigns the property. ParentEnabled goes false, so the dialog beneath
    /// stays disabled while the overlay and touch keyboard are up.
    /// </summary>
    private void CustomIconSizeViewClicked()
    {
        ZoomInputViewModel customIconSizeViewModel = new ZoomInputViewModel(this.rootModel);
        this.customIconSizeViewModel = customIconSizeViewModel;
        this.customIconSizeViewModel.CancelRequested += new EventHandler<EventArgs>(cancelClicked);
        this.customIconSizeViewModel.Applied += new EventHandler<EventArgs>(okClicked);
        this.customIconSizeViewVisible = System.Windows.Visibility.Visible;
        ParentEnabled = false;
        WindowManager.LaunchTouchKeyboard(rootModel);
    }

    /// <summary>
    /// Undoes what CustomIconSizeViewClicked set up and leaves this dialog open.
    /// </summary>
    void cancelClicked(object sender, EventArgs e)
    {
        ParentEnabled = true;
        this.customIconSizeViewVisible = System.Windows.Visibility.Collapsed;
        WindowManager.HideTouchKeyboard();
    }

    /// <summary>
    /// Does the same teardown as cancel, then raises the closed notification. It does not save or
    /// raise the size-changed handler.
    /// </summary>
    void okClicked(object sender, EventArgs e)
    {
        ParentEnabled = true;
        this.customIconSizeViewVisible = System.Windows.Visibility.Collapsed;
        WindowManager.HideTouchKeyboard();
        if (OnShowIconSizeViewChangedEvent != null)
        {
            this.OnShowIconSizeViewChangedEvent(this, null);
        }
    }

    /// <summary>
    /// Public field behind ParentEnabled. It is true except while the custom overlay is open.
    /// </summary>
    public bool parentEnabled = true;

    public bool ParentEnabled
    {
        get
        {
            return parentEnabled;
        }
        set
        {
            parentEnabled = value;
            OnPropertyChanged("ParentEnabled");
        }

    }
}
