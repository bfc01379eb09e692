/*
 * Shows full-screen media through a hosted Windows Media Player control and closes itself on the
 * first user input. The constructor hides the cursor and stores the settings. It then configures
 * the player once and loads either the system wallpaper or the configured media list, and finally
 * wires the input handlers. Key presses, touches and mouse clicks, whether on the window or on the
 * player, close at once. Mouse movement closes only after the pointer leaves a 20-unit band around
 * where it was first seen. CloseScreensaver restores the arrow cursor, closes the player and then
 * the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using AxWMPLib;
using Utility.Common;
using Utility.Common.Win32;
using Utility.Logger;
using Utility.Model;
using WMPLib;

namespace App.Views
{
    public sealed partial class ScreensaverWindow : Window
    {
        /// <summary>
        /// Read only through GetSettings and written through SetSettings; StartPlayback reads it,
        /// so SetSettings must run first, as the constructor does.
        /// </summary>
        private ScreensaverSettingsModel settings;
        /// <summary>
        /// Sentinel meaning no pointer position is recorded yet; the window and player mouse-move
        /// handlers share it, and whichever event arrives first sets the baseline.
        /// </summary>
        private Point initialMousePosition = new Point(int.MaxValue, int.MaxValue);

        public ScreensaverWindow(ScreensaverSettingsModel ScreensaverSettingsModel)
        {
            this.InitializeComponent();
            // Mouse.OverrideCursor applies to the whole application, not just this window, which
            // is why CloseScreensaver puts the arrow back.
            Mouse.OverrideCursor = Cursors.None;
            this.SetSettings(ScreensaverSettingsModel);
            this.StartPlayback();

            this.MouseMove += delegate (object sender, MouseEventArgs e)
            {
                // The first move only records the baseline; that same event is then measured
                // against it at zero distance, so it never closes the window by itself.
                if (this.initialMousePosition.X == int.MaxValue & this.initialMousePosition.Y == int.MaxValue)
                {
                    this.initialMousePosition = e.GetPosition(this);
                }

                Point point = e.GetPosition(this);
                // Closes when either axis moves more than 20: from (100, 100), a move to (110,
                // 125) closes because Y changed by 25, while (115, 118) does not.
                if ((Math.Abs(point.X - this.initialMousePosition.X) > 20.0 | Math.Abs(point.Y - this.initialMousePosition.Y) > 20.0))
                {
                    this.CloseScreensaver();
                }
            };
            this.MouseLeftButtonDown += this.HandleMouseLeftButtonDown;
            this.MouseRightButtonDown += this.HandleMouseRightButtonDown;
            this.TouchMove += this.HandleTouchMove;
            this.TouchDown += this.HandleTouchDown;
            this.KeyDown += this.HandleKeyDown;
        }

        private ScreensaverSettingsModel GetSettings()
        {
            return this.settings;
        }

        private void SetSettings(ScreensaverSettingsModel value)
        {
            this.settings = value;
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            this.CloseScreensaver();
        }

        private void HandleTouchDown(object sender, TouchEventArgs e)
        {
            this.CloseScreensaver();
        }

        private void HandleMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.CloseScreensaver();
        }

        private void HandleMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.CloseScreensaver();
        }

        private void HandleTouchMove(object sender, TouchEventArgs e)
        {
            this.CloseScreensaver();
        }

        private void StartPlayback()
        {
            this.InitializePlayer(this.GetSettings().PlayRandomMedia);
            this.LoadMedia();
        }

        private void InitializePlayer(bool playRandom)
        {
            // Does nothing when the host or its child is missing, and the ghg null check makes
            // configuration and event wiring happen at most once.
            if(this.mediaHost != null && this.mediaHost.Child != null)
            {
                AxWindowsMediaPlayer axWindowsMediaPlayer = this.mediaHost.Child as AxWindowsMediaPlayer;
                if(this.ghg == null)
                {
                    this.ghg = axWindowsMediaPlayer;
                    // Two player modes are set: the first always on, the second following the
                    // PlayRandomMedia setting.
                    this.ghg.settings.setMode(ResourceStrings.si(-1059226812), true);
                    this.ghg.settings.setMode(ResourceStrings.si(-1059226831), playRandom);
                    this.ghg.uiMode = ResourceStrings.si(-1059226845);
                    // Stretches media to fill the host and turns off the player's own context
                    // menu.
                    this.ghg.stretchToFit = true;
                    this.ghg.enableContextMenu = false;
                    // Input that lands on the hosted player is raised as player events rather than
                    // window events, so these handlers repeat the window's close-on-input rules.
                    this.ghg.MouseMoveEvent += new _WMPOCXEvents_MouseMoveEventHandler(this.HandlePlayerMouseMove);
                    this.ghg.KeyDownEvent += new _WMPOCXEvents_KeyDownEventHandler(this.HandlePlayerKeyDown);
                    this.ghg.MouseDownEvent += new _WMPOCXEvents_MouseDownEventHandler(this.HandlePlayerMouseDown);
                }
            }
        }

        private void LoadMedia()
        {
            ScreensaverMediaModel screensaverMediaModel = default(ScreensaverMediaModel);
            // The wallpaper setting takes precedence over the media list; when it is off and the
            // list is null or empty, play is still called with nothing new loaded.
            if(this.GetSettings().UseSystemWallpaper)
            {
                this.ghg.URL = this.GetWallpaperPath();
            }
            else if(this.GetSettings().ScreensaverMedia.screensaverMediaModel != null && this.GetSettings().ScreensaverMedia.screensaverMediaModel.Count > 0)
            {
                // Items are appended to the player's current playlist in list order, each created
                // with newMedia from its MediaPath.
                IWMPPlaylist currentPlaylist = this.ghg.currentPlaylist;
                foreach(ScreensaverMediaModel eachScreensaverMedia in this.GetSettings().ScreensaverMedia.screensaverMediaModel)
                {
                    screensaverMediaModel = eachScreensaverMedia;
                    currentPlaylist.appendItem(this.ghg.newMedia(screensaverMediaModel.MediaPath));
                }
            }
            this.ghg.Ctlcontrols.play();
        }

        private void HandlePlayerMouseDown(object sender, _WMPOCXEvents_MouseDownEvent e)
        {
            this.CloseScreensaver();
        }

        private void HandlePlayerKeyDown(object sender, _WMPOCXEvents_KeyDownEvent e)
        {
            this.CloseScreensaver();
        }

        private void HandlePlayerMouseMove(object sender, _WMPOCXEvents_MouseMoveEvent e)
        {
            if (this.initialMousePosition.X == int.MaxValue & this.initialMousePosition.Y == int.MaxValue)
            {
                // The player reports fX and fY; this baseline is shared with the window's
                // mouse-move handler, so whichever event came first sets it.
                this.initialMousePosition = new Point(e.fX, e.fY);
            }
            if ((Math.Abs((double)e.fX - this.initialMousePosition.X) > 20.0 | Math.Abs((double)e.fY - this.initialMousePosition.Y) > 20.0))
            {
                this.CloseScreensaver();
            }
        }

        /// <summary>
        /// Reads the wallpaper value from a key under HKEY_CURRENT_USER opened read-only; any
        /// exception while opening or reading, including a missing value whose null cannot be
        /// turned to text, leaves the empty string as the result.
        /// </summary>
        private string GetWallpaperPath()
        {
            Microsoft.Win32.RegistryKey registryKey = null;
            string result = string.Empty;
            try
            {
                Microsoft.Win32.RegistryKey registryKey2 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ResourceStrings.si(-1059240612), false);
                if (registryKey2 != null)
                {
                    registryKey = registryKey2;
                    string text = registryKey.GetValue(ResourceStrings.si(-1059226856)).ToString();
                    result = text;
                    registryKey.Close();
                }
            }
            catch (Exception) { }
            return result;
        }

        private void CloseScreensaver()
        {
            try
            {
                // The cursor is reset before closing so the application is not left without a
                // visible pointer once the screensaver is gone.
                Cursor cursor = Cursors.Arrow;
                if (Mouse.OverrideCursor != cursor)
                {
                    Mouse.OverrideCursor = cursor;
                }

                // The player is closed before the window; an exception from either step is logged
                // and swallowed, and if ghg.close throws, Close is skipped and the window stays
                // open.
                ghg.close();
                Close();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }
}
