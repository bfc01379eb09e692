/*
 * Backs a dialog for choosing the screensaver's media path or web address. The constructor sizes
 * the dialog from the primary screen and copies the saved path from the root model's screensaver
 * settings into Wallpaper. Browse, typing or Ok all work on that local copy. Ok writes it back
 * only after validation and then raises RequestClose, while Cancel raises RequestClose without
 * touching the model.
 */
using System;
using Utility.Common;
using SureLockWin8.Model;
using System.Windows.Input;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using SureLockWin8.Interfaces;

namespace SureLockWin8.ViewModel
{
    public class SelectScreensaverViewModel : ViewModelBase, IClosable
    {
        private double _viewWidth;
        private double _viewHeight;
        private double _buttonWidth;

        public event EventHandler<EventArgs> RequestClose;
        /// <summary>
        /// Backing field for Wallpaper. It holds the path being edited until Ok copies it into the
        /// settings model.
        /// </summary>
        private string _screensaverPath;
        public SelectScreensaverViewModel(RootModel rm)
        {
            this.baseModel = rm;
            InitView();
        }
        private void InitView()
        {
            var availableHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
            var availableWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
            // Sizes are scaled from a reference layout. For example, on a landscape 1920x1080
            // screen ViewWidth is 1920*900/1366 ≈ 1265 and ViewHeight is 1080*220/768 ≈ 309.4. In
            // portrait the reference dimensions swap roles.
            if (Utils.Utils.IsLandscape)
            {
                ViewWidth = availableWidth * (double)900 / (double)1366;
                ViewHeight = availableHeight * (double)220 / (double)768;
            }
            else
            {
                ViewWidth = availableWidth * (double)600 / (double)768;
                ViewHeight = availableHeight * (double)220 / (double)1366;
            }
            // The divisor is 1366 in both orientations, so a 1920-wide screen gives 1920*58/1366 ≈
            // 81.5.
            ButtonWidth = availableWidth * (double)58 / (double)1366;
            // Starts the editor from the currently saved path, so reopening the dialog shows the
            // previous choice.
            Wallpaper = baseModel.ssModel.ScreensaverSettingsModel.ScreensaverPath;
        }



        public string DialogHeading
        {
            get
            {
                return "Select Screensaver Media or Webpage";
            }
            
        }

        public double ViewWidth
        {
            get
            {
                return _viewWidth;
            }
            set
            {
                _viewWidth = value;
                OnPropertyChanged("ViewWidth");
            }
        }

        public double ViewHeight
        {
            get
            {
                return _viewHeight;
            }
            set
            {
                _viewHeight = value;
                OnPropertyChanged("ViewHeight");
            }
        }

        public double ButtonWidth
        {
            get
            {
                return _buttonWidth;
            }
            set
            {
                _buttonWidth = value;
                OnPropertyChanged("ButtonWidth");
            }
        }

        public string Wallpaper
        {
            get
            {
                return _screensaverPath;
            }
            set
            {
                _screensaverPath = value;
                OnPropertyChanged("Wallpaper");
            }
        }

        RelayCommand _browseImage;
        public ICommand BrowseImage
        {
            get
            {
                // Created lazily on first binding, and the same command instance is returned
                // afterwards.
                if (_browseImage == null)
                {
                    _browseImage = new RelayCommand(param =>
                    {
                        browseFiles();
                    });
                }
                return _browseImage;
            }
        }

        private void browseFiles()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Image Files (.png)|*.png|Image Files (.jpeg)|*jpeg |Image Files (.jpg)|*jpg";
            // Opens in the Images folder beside the running assembly.
            fileDialog.InitialDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Images";


            // ShowDialog returns a nullable bool. Dismissing the dialog leaves Wallpaper
            // unchanged.
            if (fileDialog.ShowDialog() == true)
            {
                Wallpaper = fileDialog.FileName;
            }
        }

        RelayCommand _ok;
        public ICommand Ok
        {
            get
            {
                if (_ok == null)
                {
                    _ok = new RelayCommand(param =>
                    {
                        OnOk();
                    });
                }

                return _ok;
            }
        }

        void OnOk()
        {
            
            // Null, empty and whitespace-only paths are rejected before any file check runs.
            if (string.IsNullOrWhiteSpace(Wallpaper))
            {
                    System.Windows.MessageBox.Show("File path cannot be empty", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else {
                if (Wallpaper.StartsWith("http://") || Wallpaper.StartsWith("https://") || File.Exists(Wallpaper))
                {
                    baseModel.ssModel.ScreensaverSettingsModel.ScreensaverPath = Wallpaper;
                    // The model is already updated at this point, so with no subscriber the path
                    // is saved but the dialog stays open.
                    if (RequestClose != null)
                    {
                        // Listeners receive null rather than an EventArgs instance.
                        RequestClose(this, null);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("Please enter a valid image file", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        RelayCommand _cancel;
        public ICommand Cancel
        {
            get
            {
                if (_cancel == null)
                {
                    _cancel = new RelayCommand(param =>
                    {
                        OnCancel();
                    });
                }

                return _cancel;
            }
        }

        void OnCancel()
        {
            // Closes without writing Wallpaper back, so any browsed or typed path is discarded.
            if (RequestClose != null)
            {
                RequestClose(this, null);
            }
        }

    }

   
}
