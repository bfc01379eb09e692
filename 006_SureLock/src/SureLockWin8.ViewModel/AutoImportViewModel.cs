/*
 * Runs a pop-up where the user picks where automatic import reads from, a file or the cloud. The
 * constructor reads the stored source from RootModel to preselect a radio button, sizes the view
 * from the primary screen's resolution, and subscribes to display-settings changes so the sizes
 * follow resolution changes. Choosing a source, through either radio-button command or
 * SelectedIndex, stores it in RootModel and then runs the same close path as Cancel. That path
 * calls LayoutService.ActivateDevice, raises ClosePopUp to any subscribers and detaches the
 * display-settings handler.
 */
using Microsoft.Win32;
using SureLockWin8.Model;
using System;
using System.Windows;
using System.Windows.Input;
using Utility.Common;

namespace App
{
    public sealed class AutoImportViewModel : ViewModelBase
    {
        /// <summary>
        /// The values match the integers kept in RootModel.AutoImportSource and used as
        /// SelectedIndex, so the casts in SetBasedOnSelection rely on File being 0 and Cloud being
        /// 1.
        /// </summary>
        public enum ImportSource
        {
            File = 0,
            Cloud = 1
        }
     
        /// <summary>
        /// Handlers added through AddSettingsChanged are invoked with this instance and null event
        /// args when the pop-up closes.
        /// </summary>
        EventHandler<EventArgs> ClosePopUp;
        private Thickness buttonMargin;
        private double buttonHeight;
        private double buttonWidth;
        private double viewWidth;
        private double listHeight;
        private double viewHeight;
        private ImportSource selectedRadioButton;
        /// <summary>
        /// SystemEvents is static, so its delegate keeps this instance reachable until
        /// Cancel_Execute removes the handler.
        /// </summary>
        public AutoImportViewModel(RootModel rootModel)
        {
            RootModel = rootModel;
            SetProportionateWidthHeight();
            SystemEvents.DisplaySettingsChanged += ScreenResolutionChanged;
        }

        public void AddSettingsChanged(EventHandler<EventArgs> popUP)
        {
            ClosePopUp += popUP;
        }

        public void RemoveSettingsChanged(EventHandler<EventArgs> popUP)
        {
            ClosePopUp -= popUP;
        }

        void ScreenResolutionChanged(object sender, EventArgs e)
        {
            SetWidthHeight();
        }

        /// <summary>
        /// Only Cloud is set here; any other stored value leaves SelectedRadioButton at its
        /// default, File (0).
        /// </summary>
        private void SetProportionateWidthHeight()
        {
            if (RootModel.AutoImportSource == (int)ImportSource.Cloud)
            {
                SelectedRadioButton = ImportSource.Cloud;
            }
            SetWidthHeight();
        }

        /// <summary>
        /// Set actual width and heights for all elements
        /// </summary>
        private void SetWidthHeight()
        {          
            // Sizes are scaled from a 1366 by 768 reference; on a 1920 by 1080 screen ViewWidth is
            // 1920*900/1366 ≈ 1265 and ViewHeight is 1080*330/768 ≈ 464.
            var screenHeight = SystemParameters.PrimaryScreenHeight;
            var screenWidth = SystemParameters.PrimaryScreenWidth;
            if (LayoutService.IsOSCompatibileWithNewUi())
            {
                ViewWidth = screenWidth * 900 / 1366;
                ViewHeight = screenHeight * 330 / 768;
                ListHeight = screenHeight * 300 / 768;
                ButtonWidth = screenWidth * 300 / 1366;
                ButtonHeight = screenHeight * 50 / 768;
            }
            else
            {
                // Here widths are divided by 768 and heights by 1366; on a 1366 by 768 screen
                // ViewWidth is 1366*600/768 ≈ 1067 and ViewHeight is 768*330/1366 ≈ 185.5.
                ViewWidth = screenWidth * 600 / 768;
                ViewHeight = screenHeight * 330 / 1366;
                ListHeight = screenHeight * 300 / 1366;
                ButtonWidth = screenWidth * 300 / 768;
                ButtonHeight = screenHeight * 50 / 1366;
            }
            // The bottom margin is 15/330 of ViewHeight, so a 464 high view gets a margin of about
            // 21.
            ButtonMargin = new Thickness(0, 0, 0, ((ViewHeight * 15) / 330));
        }
        /// <summary>
        /// Button Bottom Margin
        /// </summary>
        public Thickness ButtonMargin
        {
            get { return buttonMargin; }
            set
            {
                buttonMargin = value;
                RaisePropertyChanged("ButtonMargin");
            }
        }

        /// <summary>
        /// Button Height
        /// </summary>
        public double ButtonHeight
        {
            get { return buttonHeight; }
            set
            {
                buttonHeight = value;
                RaisePropertyChanged("ButtonHeight");
            }
        }
        /// <summary>
        /// Button Width
        /// </summary>
        public double ButtonWidth
        {
            get { return buttonWidth; }
            set
            {
                buttonWidth = value;
                RaisePropertyChanged("ButtonWidth");
            }
        }
        /// <summary>
        /// View Width
        /// </summary>
        public double ViewWidth
        {
            get { return viewWidth; }
            set
            {
                viewWidth = value;
                RaisePropertyChanged("ViewWidth");
            }
        }
        /// <summary>
        /// List Height
        /// </summary>
        public double ListHeight
        {
            get { return listHeight; }
            set
            {
                listHeight = value;
                RaisePropertyChanged("ListHeight");
            }
        }
        /// <summary>
        /// View Height
        /// </summary>
        public double ViewHeight
        {
            get { return viewHeight; }
            set
            {
                viewHeight = value;
                RaisePropertyChanged("ViewHeight");
            }
        }
        /// <summary>
        /// To get and set selected radio button
        /// </summary>
        public ImportSource SelectedRadioButton
        {
            get { return selectedRadioButton; }
            set
            {
                selectedRadioButton = value;
                RaisePropertyChanged("SelectedRadioButton");
            }
        }

        /// <summary>
        /// Each command is created on first read and cached, so every binding receives the same
        /// instance.
        /// </summary>
        private RelayCommand radioButtonFileChecked;
        public ICommand RadioButtonFileChecked
        {
            get
            {
                if (radioButtonFileChecked == null)
                {
                    radioButtonFileChecked = new RelayCommand(RadioButtonFileCheckedClick);
                }

                return radioButtonFileChecked;
            }
        }

        private RelayCommand radioButtonCloudChecked;
        public ICommand RadioButtonCloudChecked
        {
            get
            {
                if (radioButtonCloudChecked == null)
                {
                    radioButtonCloudChecked = new RelayCommand(RadioButtonCloudCheckedClick);
                }

                return radioButtonCloudChecked;
            }
        }

        private RelayCommand cancel;
        public ICommand Cancel
        {
            get
            {
                if (cancel == null)
                {
                    cancel = new RelayCommand(CancelClick);
                }

                return cancel;
            }
        }

        /// <summary>
        /// Setting this has side effects: 0 or 1 saves the source and closes the pop-up before the
        /// change notification is raised, while -1 only updates the field.
        /// </summary>
        private int selectedIndex;
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                SetBasedOnSelection(value);
                RaisePropertyChanged("SelectedIndex");
            }
        }

        private void SetBasedOnSelection(int value)
        {
            // A value outside 0 and 1 (other than -1) matches no case but is still written to
            // RootModel and still closes the pop-up.
            if (value != -1)
            {
                switch (value)
                {
                    case (int)ImportSource.File:
                        SelectedRadioButton = ImportSource.File;
                        break;
                    case (int)ImportSource.Cloud:
                        SelectedRadioButton = ImportSource.Cloud;
                        break;
                }
                RootModel.AutoImportSource = value;

                Cancel_Execute();
            }
        }

        /// <summary>
        /// This can run more than once, for example after a selection and then Cancel; removing a
        /// handler that is no longer attached has no effect.
        /// </summary>
        private void Cancel_Execute()
        {
            LayoutService.ActivateDevice(RootModel, string.Empty, false);
            if (ClosePopUp != null)
            {
                ClosePopUp(this, null);
            }
            SystemEvents.DisplaySettingsChanged -= ScreenResolutionChanged;
        }

        /// <summary>
        /// The radio buttons reuse the selection path but leave the selectedIndex field unchanged.
        /// </summary>
        private void RadioButtonFileCheckedClick(object param)
        {
            SetBasedOnSelection((int)ImportSource.File);
        }

        private void RadioButtonCloudCheckedClick(object param)
        {
            SetBasedOnSelection((int)ImportSource.Cloud);
        }

        /// <summary>
        /// Cancel closes the pop-up without changing RootModel.AutoImportSource.
        /// </summary>
        private void CancelClick(object param)
        {
            Cancel_Execute();
        }

    }
}
