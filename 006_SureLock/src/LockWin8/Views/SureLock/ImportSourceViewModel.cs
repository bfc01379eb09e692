/*
 * View model for choosing the auto-import source, file or cloud. It exposes layout sizes scaled to
 * the primary screen and writes the choice into the root model. A selection can come through
 * SelectedIndex, either radio-button command or the stored value read in the constructor. Each
 * goes through SelectSource, which stores the index and calls Finish. Finish saves the model,
 * raises Completed and stops listening for display changes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility.Common;

namespace Views
{
    public sealed class ImportSourceViewModel : ViewModelBase
    {
        /// <summary>
        /// Private, so listeners can attach only through Add/RemoveCompletedListener.
        /// </summary>
        private event EventHandler<EventArgs> Completed;

        private Thickness buttonMargin;
        private double buttonHeight;
        private double buttonWidth;
        private double viewWidth;
        private double listHeight;
        private double viewHeight;
        private ImportSource selectedRadioButton;
        private RelayCommand radioButtonFileChecked;
        private RelayCommand radioButtonCloudChecked;
        private RelayCommand cancel;
        private int selectedIndex;

        public ImportSourceViewModel(RootModel model)
        {
            rootModel = model;
            Initialize();
            // Subscribing after Initialize matters. Initialize can call Finish, which
            // unsubscribes, so the reverse order would leave no subscription whenever the stored
            // source is valid.
            SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
        }

        public void AddCompletedListener(EventHandler<EventArgs> handler)
        {
            Completed += handler;
        }

        public void RemoveCompletedListener(EventHandler<EventArgs> handler)
        {
            Completed -= handler;
        }

        private void OnDisplaySettingsChanged(object sender, EventArgs e)
        {
            UpdateSizes();
        }

        private void Initialize()
        {
            // Any Completed raised here reaches no listener, because none can be added before the
            // constructor returns.
            SelectSource(rootModel.AutoImportSource);
            UpdateSizes();
        }

        private void UpdateSizes()
        {
            double screenHeight = SystemParameters.PrimaryScreenHeight;
            double screenWidth = SystemParameters.PrimaryScreenWidth;
            // Landscape scales against a 1366x768 reference. For example, a 1920x1080 screen gives
            // ViewWidth 1920*900/1366 ≈ 1265 and ViewHeight 1080*330/768 ≈ 464.
            if (AppHelpers.IsLandscapeScreen())
            {
                ViewWidth = screenWidth * 900 / 1366;
                ViewHeight = screenHeight * 330 / 768;
                ListHeight = screenHeight * 300 / 768;
                ButtonWidth = screenWidth * 300 / 1366;
                ButtonHeight = screenHeight * 50 / 768;
            }
            else
            {
                // Portrait swaps the reference to 768x1366. For example, a 1080x1920 screen gives
                // ViewWidth 1080*600/768 ≈ 844 and ViewHeight 1920*330/1366 ≈ 464.
                ViewWidth = screenWidth * 600 / 768;
                ViewHeight = screenHeight * 330 / 1366;
                ListHeight = screenHeight * 300 / 1366;
                ButtonWidth = screenWidth * 300 / 768;
                ButtonHeight = screenHeight * 50 / 1366;
            }
            // The bottom margin keeps the reference ratio of 15 to 330 of the view height, so
            // ViewHeight 464 gives about 21.
            ButtonMargin = new Thickness(0, 0, 0, ViewHeight * 15 / 330);
        }

        public Thickness ButtonMargin
        {
            get { return buttonMargin; }
            set
            {
                // Setters notify on every assignment, even when the value is unchanged, so each
                // UpdateSizes run refreshes all bound sizes.
                buttonMargin = value;
                OnPropertyChanged(StringTable.Get(-586898834));
            }
        }

        public double ButtonHeight
        {
            get { return buttonHeight; }
            set
            {
                buttonHeight = value;
                OnPropertyChanged(StringTable.Get(-586899099));
            }
        }

        public double ButtonWidth
        {
            get { return buttonWidth; }
            set
            {
                buttonWidth = value;
                OnPropertyChanged(StringTable.Get(-586898434));
            }
        }

        public double ViewWidth
        {
            get { return viewWidth; }
            set
            {
                viewWidth = value;
                OnPropertyChanged(StringTable.Get(-586898819));
            }
        }

        public double ListHeight
        {
            get { return listHeight; }
            set
            {
                listHeight = value;
                OnPropertyChanged(StringTable.Get(-586899088));
            }
        }

        public double ViewHeight
        {
            get { return viewHeight; }
            set
            {
                viewHeight = value;
                OnPropertyChanged(StringTable.Get(-586898803));
            }
        }

        public ImportSource SelectedRadioButton
        {
            get { return selectedRadioButton; }
            set
            {
                selectedRadioButton = value;
                OnPropertyChanged(StringTable.Get(-586899071));
            }
        }

        public ICommand RadioButtonFileChecked
        {
            get
            {
                // Each command is created on first get and then reused, so all bindings share one
                // instance.
                if (radioButtonFileChecked == null)
                {
                    radioButtonFileChecked = new RelayCommand(param => SelectSource(0));
                }
                return radioButtonFileChecked;
            }
        }

        public ICommand RadioButtonCloudChecked
        {
            get
            {
                if (radioButtonCloudChecked == null)
                {
                    radioButtonCloudChecked = new RelayCommand(OnCloudChecked);
                }
                return radioButtonCloudChecked;
            }
        }

        public ICommand Cancel
        {
            get
            {
                if (cancel == null)
                {
                    cancel = new RelayCommand(param => Finish());
                }
                return cancel;
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                // SelectSource runs before the notification, so a valid index has already been
                // saved and Completed raised when bindings are told of the change.
                SelectSource(value);
                OnPropertyChanged(StringTable.Get(-586898878));
            }
        }

        private void SelectSource(int index)
        {
            // An index of -1 means no selection and is ignored: nothing is stored, saved or
            // finished.
            if (index != -1)
            {
                // Indices other than 0 and 1 leave SelectedRadioButton unchanged but are still
                // stored and still trigger Finish.
                switch (index)
                {
                    case 0:
                        SelectedRadioButton = ImportSource.File;
                        break;
                    case 1:
                        SelectedRadioButton = ImportSource.Cloud;
                        break;
                }
                rootModel.AutoImportSource = index;
                Finish();
            }
        }

        private void Finish()
        {
            // Saving comes before notifying, so a dialog that closes on Completed already has the
            // choice persisted.
            AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
            if (Completed != null)
            {
                // Completed is raised with null args, so handlers must not read e.
                Completed(this, null);
            }
            // Finish can run more than once, and removing a handler that is no longer attached has
            // no effect.
            SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged;
        }

        private void OnCloudChecked(object param)
        {
            SelectSource(1);
        }

        public enum ImportSource
        {
            File = 0,
            Cloud = 1,
        }
    }
}
