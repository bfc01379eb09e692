/*
 * Backs the icon size picker, which offers preset sizes 50, 100, 200 and 400 plus a custom option,
 * all stored in rootModel.ssModel.IconSize. The constructor checks the radio flag matching the
 * current size, sizes the view from the primary screen and subscribes to display changes so the
 * size is recomputed. Picking a preset writes the size, saves the model, propagates the icon
 * settings, passes the new size to the sizeSelected handlers and raises Closed. Picking Custom
 * instead opens a nested SettingsDialogViewModel overlay with the parent disabled, and this dialog
 * closes only if that overlay reports Close.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Controls;
using SureLockWin8.Model;
using Utility.Enum;

using Utility.Common;


public sealed class IconSizeViewModel2 : ViewModelBase
{
    #region private variables

    private double viewWidth;
    private double viewHeight;
    private bool small;
    private bool medium;
    private bool large;
    private bool extraLarge;
    private bool custom;
    #endregion

    public event EventHandler<EventArgs> Closed;
    /// <summary>
    /// Private multicast event reached through AddSizeSelectedHandler and
    /// RemoveSizeSelectedHandler; it receives the size after that size has been saved and
    /// propagated.
    /// </summary>
    private event IntHandler sizeSelected;

    #region Commands
    private RelayCommand radioButton_Small;
    private RelayCommand radioButton_Medium;
    private RelayCommand radioButton_Large;
    private RelayCommand radioButton_ExtraLarge;
    private RelayCommand radioButton_Custom;
    #endregion

    #region constructor

    public IconSizeViewModel2(SureLockWin8.Model.RootModel rootModel)
    {
        this.rootModel = rootModel;
        this.SetRadioButton(rootModel.ssModel.IconSize);
        resolutionSetting();
        // SystemEvents is static, so this subscription keeps the instance reachable until
        // closeWindow removes the handler.
        SystemEvents.DisplaySettingsChanged += new System.EventHandler(this.OnDisplaySettingsChanged);

    }
    #endregion

    public void AddSizeSelectedHandler(IntHandler handler)
    {
        sizeSelected += handler;
    }

    public void RemoveSizeSelectedHandler(IntHandler handler)
    {
        sizeSelected -= handler;
    }

    #region Methods

    /// <summary>
    /// Event handler when display resolution is changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnDisplaySettingsChanged(object sender, EventArgs e)
    {
        resolutionSetting();
    }

    /// <summary>
    /// Sets the view height and width based on resolution
    /// </summary>
    private void resolutionSetting()
    {
        // Scales a 900 by 500 layout designed for a 1366 by 768 screen in landscape, or a 600 by
        // 500 layout for 768 by 1366 in portrait. For example, a 1920 by 1080 landscape screen
        // gives 1920*900/1366 ≈ 1265 wide and 1080*500/768 ≈ 703 high.
        double height = System.Windows.SystemParameters.PrimaryScreenHeight;
        double width = System.Windows.SystemParameters.PrimaryScreenWidth;
        if (AppHelpers.IsLandscapeScreen())
        {
            ViewWidth = (width * 900 / 1366);
            ViewHeight = (height * 500 / 768);
        }
        else
        {
            ViewWidth = (width * 600 / 768);
            ViewHeight = (height * 500 / 1366);
        }

    }

    public double ViewWidth
    {
        get { return viewWidth; }
        set
        {
            viewWidth = value;
            OnPropertyChanged("ViewWidth");
        }
    }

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
    /// setting the radio button checked enum based on the icon size value
    /// </summary>
    /// <param name="iconSize"></param>
    private void SetRadioButton(int iconSize)
    {
        // Only the four preset values map to their own buttons; any other size, such as 150,
        // checks Custom.
        switch (iconSize)
        {
            case 50: setRadioButtonCheck(0);
                break;
            case 100: setRadioButtonCheck(1);
                break;
            case 200: setRadioButtonCheck(2);
                break;
            case 400: setRadioButtonCheck(3);
                break; 
            default: setRadioButtonCheck(4);
                break;
         }
    }

    /// <summary>
    /// checks the respective radiobutton in view
    /// </summary>
    /// <param name="val"></param>
    private void setRadioButtonCheck(int val)
    {
        // Value 1 has no case of its own and falls to the default, which checks Medium, as does
        // any value outside 0 to 4.
        switch (val)
        {
            case 0 :  Small = true;
                break;
            case 2 :  Large = true;
                break;
            case 3 :  ExtraLarge = true;
                break;
            case 4 :  Custom = true;
                break;
            default :  Medium = true; 
                break; 
        }
    }

    #endregion

    public bool Small
    {
        get { return small; }
        set
        {
            small = value;
            OnPropertyChanged("Small");
        }
    }

    public bool Medium
    {
        get { return medium; }
        set
        {
            medium = value;
            OnPropertyChanged("Medium");
        }
    }

    public bool Large
    {
        get { return large; }
        set
        {
            large = value;
            OnPropertyChanged("Large");
            
        }
    }

    public bool ExtraLarge
    {
        get { return extraLarge; }
        set
        {
            extraLarge = value;
            OnPropertyChanged("ExtraLarge");

        }
    }


    public bool Custom
    {
        get { return custom; }
        set
        {
            custom = value;
            OnPropertyChanged("Custom");

        }
    }
    

    public ICommand RadioButton_Small
    {
        get
        {
            if (radioButton_Small == null)
                radioButton_Small = new RelayCommand(p =>
                {
                    OnSmallIconClicked();
                });
            return radioButton_Small;
        }
    }
    public ICommand RadioButton_Medium
    {
        get
        {
            if (radioButton_Medium == null)
                radioButton_Medium = new RelayCommand(OnMediumIconClicked);
            return radioButton_Medium;
        }
    }
    public ICommand RadioButton_Large
    {
        get
        {
            if (radioButton_Large == null)
                radioButton_Large = new RelayCommand(p =>
                {
                    OnLargeIconClicked();
                });
            return radioButton_Large;
        }
    }


    public ICommand RadioButton_ExtraLarge
    {
        get
        {
            if (radioButton_ExtraLarge == null)
                radioButton_ExtraLarge = new RelayCommand(p =>
                {
                    OnExtraLargeIconClicked();
                });
            return radioButton_ExtraLarge;
        }
    }

    public ICommand RadioButton_Custom
    {
        get
        {
            if (radioButton_Custom == null)
                radioButton_Custom = new RelayCommand(p =>
                {
                    onCustomIconClicked();
                });
            return radioButton_Custom;
        }
    }
    private void OnSmallIconClicked()
    {
        Small = true;
        // The setting is written here, before closeWindowandNotify saves it.
        rootModel.ssModel.IconSize = 50;
        closeWindowandNotify();
    }
    private void OnMediumIconClicked(object obj)
    {
        Medium = true;
        rootModel.ssModel.IconSize = 100;
        closeWindowandNotify();
    }
    private void OnLargeIconClicked()
    {
        Large = true;
        rootModel.ssModel.IconSize = 200;           
        closeWindowandNotify();

    }

    private void OnExtraLargeIconClicked()
    {
        ExtraLarge = true;
        rootModel.ssModel.IconSize = 400;
        closeWindowandNotify();
    }

    private void onCustomIconClicked()
    {
        Custom = true;
        // Unlike the presets, Custom leaves IconSize unchanged and keeps this dialog open until
        // the overlay closes.
        showCustomIconSizeView();
    }


    #region Cancel button
    private RelayCommand cancel;

    public ICommand Cancel
    {
        get
        {
            if (cancel == null)
                cancel = new RelayCommand(CancelClicked);
            return cancel;
        }
    }

    #endregion



    /// <summary>
    /// Custom icon viewModel class
    /// </summary>
    public SettingsDialogViewModel customIconSizeEditor;
    public SettingsDialogViewModel customIconSizeViewModel
    {
        get { return customIconSizeEditor; }
        set
        {
            customIconSizeEditor = value;
            OnPropertyChanged("customIconSizeViewModel");
        }
    }


    private void CancelClicked(object obj)
    {
        closeWindow();
    }

    private void closeWindowandNotify()
    {
        // The model is saved before the settings are propagated, and the handlers read IconSize
        // only after both steps.
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        // Passed by ref, so the call may replace the rootModel reference this view model holds.
        SettingsLoader.PropagateIconSettings(ref rootModel);
        // Copying the event into a local keeps a handler removed between the null check and the
        // call from causing a null invocation.
        IntHandler handler = sizeSelected;
        if (handler != null)
        {
            handler(rootModel.ssModel.IconSize);
        }

        this.closeWindow();
    }

    private void closeWindow()
    {
        ///calling closing event to close this window
        if (Closed != null)
        {
            Closed(this, null);
            
        }

        // A new delegate for the same instance and method compares equal, so this removes the
        // subscription made in the constructor.
        SystemEvents.DisplaySettingsChanged -= new System.EventHandler(OnDisplaySettingsChanged);
    }

    #region customIconSizeView functionality
    

    /// <summary>
    /// Visibility of the custom IconSize View
    /// </summary>
    private Visibility customIconSizeViewVisible_ = Visibility.Collapsed;
    public Visibility customIconSizeViewVisible
    {
        get { return customIconSizeViewVisible_; }
        set
        {
            customIconSizeViewVisible_ = value;
            OnPropertyChanged("customIconSizeViewVisible");
        }
    }

    /// <summary>
    /// Shows the custom icon view
    /// </summary>
    private void showCustomIconSizeView()
    {
        // Each Custom click creates a fresh overlay view model, which replaces the previous one.
        customIconSizeViewModel = new SettingsDialogViewModel(rootModel, Strings.kIconSizeStr, ViewType.IconSize);
        customIconSizeViewModel.Closed += OnCloseIconSizeClicked;
        customIconSizeViewVisible = Visibility.Visible;
        // Disabling the parent keeps the preset buttons inert while the overlay is shown;
        // OnCloseIconSizeClicked enables them again.
        ParentEnabled = false;
        WindowManager.LaunchTouchKeyboard(rootModel);
    }


    /// <summary>
    /// Used to close custom icon size view
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnCloseIconSizeClicked(object sender, EventArgs e)
    {
        SettingsDialogViewModel viewModel = null;
        var view = sender as SettingsDialogViewModel;
        // Events from any other kind of sender are ignored.
        if (view != null)
        {
            viewModel = view;
        }
        if (viewModel != null)
        {
            ParentEnabled = true;
            customIconSizeViewVisible = Visibility.Collapsed;
            WindowManager.HideTouchKeyboard();
            // The overlay can close without ending this dialog; the picker then stays open with
            // Custom still checked.
            if (viewModel.Close)
            {
                if (this.Closed != null)
                {
                    this.Closed(this, null);
                }

            }
        }
    }



    /// <summary>
    /// Public field behind ParentEnabled; writing it directly raises no change notification.
    /// </summary>
    public bool IsParentEnabled = true;
    public bool ParentEnabled
    {
        get { return IsParentEnabled; }
        set
        {
            IsParentEnabled = value;
            OnPropertyChanged("ParentEnabled");
        }
    }

    public string IconSizeViewTitle
    {
        get
        {
            return Strings.kIconSizeStr;
        }

    }

    #endregion
}

namespace SureLockWin8.View_UserControl
{
    // the icon size dialog (IconSizeView.xaml), whose view model is IconSizeViewModel2
    public partial class IconSizeView : UserControl
    {
        public IconSizeView()
        {
            InitializeComponent();
        }
    }
}
