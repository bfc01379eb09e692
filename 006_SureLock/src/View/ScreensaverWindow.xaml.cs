/*
 * Plays a full-screen screensaver through an embedded Windows Media Player control and closes on
 * user activity. The constructor hides the cursor, configures the player and its playlist from the
 * settings model, and then attaches input handlers to both the WPF window and the player, since
 * input over the hosted control arrives through the player's own events. Key presses, clicks and
 * touches close the window at once. Mouse movement closes it only after drifting more than 20
 * units from the first position seen. Every path ends in CloseWindow, which restores the arrow
 * cursor, closes the player and closes the window.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Forms.Integration;
using System;
using Utility;
using AxWMPLib;
using WMPLib;
using Utility.Logger;
using Microsoft.Win32;
using Utility.Common;

namespace SureLockWin8.View
{
    /// <summary>
    /// Interaction logic for ScreensaverWindow.xaml
    /// </summary>
    public partial class ScreensaverWindow
    {
        private Utility.Model.ScreensaverSettingsModel screensaverModel { get; set; }                
        /// <summary>
        /// int.MaxValue in both coordinates means no mouse position has been recorded yet; the
        /// window handler and the player handler share this point.
        /// </summary>
        System.Windows.Point OriginalLocation = new System.Windows.Point(int.MaxValue, int.MaxValue);

        public ScreensaverWindow(Utility.Model.ScreensaverSettingsModel screenSaverModel)
        {
            this.InitializeComponent();
            // OverrideCursor applies across the whole application, which is why CloseWindow sets
            // it back.
            Mouse.OverrideCursor = Cursors.None; //Invisible cursor            
            this.screensaverModel = screenSaverModel;
            InitScreensaver();

            this.MouseMove += ScreensaverWindow_MouseMove;
            this.MouseLeftButtonDown += ScreensaverWindow_MouseLeftButtonDown;
            this.MouseRightButtonDown += ScreensaverWindow_MouseRightButtonDown;
            this.TouchMove += ScreensaverWindow_TouchMove;
            this.TouchDown += ScreensaverWindow_TouchDown;
            this.KeyDown += ScreensaverWindow_KeyDown;
        }

        private void ScreensaverWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            CloseWindow();
        }

        void ScreensaverWindow_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            CloseWindow();
        }

        private void ScreensaverWindow_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            CloseWindow();
        }

        private void ScreensaverWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CloseWindow();
        }

        void ScreensaverWindow_TouchMove(object sender, System.Windows.Input.TouchEventArgs e)
        {
            CloseWindow();
        }

        void ScreensaverWindow_MouseMove(object sender, MouseEventArgs e)
        {
            // The first move only records the starting point, so the screensaver does not close
            // merely because it opened under a still cursor.
            if (OriginalLocation.X == int.MaxValue & OriginalLocation.Y == int.MaxValue)
                OriginalLocation = e.GetPosition(this);

            // Example: from a start of (100, 100), a move to (125, 105) differs by 25 in X, which
            // exceeds 20 and closes; a move to (110, 115) keeps it open.
            if (Math.Abs(e.GetPosition(this).X - OriginalLocation.X) > 20 | Math.Abs(e.GetPosition(this).Y - OriginalLocation.Y) > 20)
                CloseWindow();
        }

        private void InitScreensaver()
        {
            // UI setup has to run first because the playlist step uses the mediaPlayer that it
            // assigns.
            InitScreensaverUI(screensaverModel.PlayRandomMedia);
            InitScreensaverPlaylist();
        }

        private void InitScreensaverUI(bool playrandom)
        {
            if (this.ScreenSaverHost != null)
            {
                if (this.ScreenSaverHost.Child != null)
                {
                    // The hosted child is used only if it is an AxWindowsMediaPlayer; otherwise
                    // mediaPlayer is not assigned here.
                    this.mediaPlayer = this.ScreenSaverHost.Child as AxWMPLib.AxWindowsMediaPlayer;

                    if (this.mediaPlayer != null)
                    {
                        // Loop repeats the playlist, shuffle follows PlayRandomMedia, and uiMode
                        // "none" hides the player's controls.
                        mediaPlayer.settings.setMode("loop", true);
                        mediaPlayer.settings.setMode("shuffle", playrandom);
                        mediaPlayer.uiMode = "none";
                        mediaPlayer.stretchToFit = true;
                        mediaPlayer.enableContextMenu = false;
                        this.mediaPlayer.MouseMoveEvent += new AxWMPLib._WMPOCXEvents_MouseMoveEventHandler(MediaPlayer_MouseMoveEvent);
                        this.mediaPlayer.KeyDownEvent += new AxWMPLib._WMPOCXEvents_KeyDownEventHandler(MediaPlayer_KeyDownEvent);
                        this.mediaPlayer.MouseDownEvent += new AxWMPLib._WMPOCXEvents_MouseDownEventHandler(MediaPlayer_MouseDownEvent);
                    }
                }
            }
        }

        private void InitScreensaverPlaylist()
        {
            if (screensaverModel.UseSystemWallpaper)
            {
                // The wallpaper path is played directly as a single source, and
                // getCurrentWallPaperPath returns an empty path when it cannot be read.
                mediaPlayer.URL = getCurrentWallPaperPath();

            }
            else
            {

                if (screensaverModel.ScreensaverMedia.screensaverMediaModel != null)
                {
                    // Each configured media path is appended to the current playlist in list
                    // order; a null or empty list adds nothing.
                    if (screensaverModel.ScreensaverMedia.screensaverMediaModel.Count > 0)
                    {
                        IWMPPlaylist wmpPlaylist = mediaPlayer.currentPlaylist;
                        foreach (Utility.Model.ScreensaverMediaModel item in screensaverModel.ScreensaverMedia.screensaverMediaModel)
                        {
                            wmpPlaylist.appendItem(mediaPlayer.newMedia(item.MediaPath));
                        }
                    }
                }                
            }
            // Playback starts for whichever source was set up above.
            mediaPlayer.Ctlcontrols.play();
        }

        void MediaPlayer_MouseDownEvent(object sender, _WMPOCXEvents_MouseDownEvent e)
        {
            CloseWindow();
        }

        void MediaPlayer_KeyDownEvent(object sender, _WMPOCXEvents_KeyDownEvent e)
        {
            CloseWindow();
        }

        void MediaPlayer_MouseMoveEvent(object sender, _WMPOCXEvents_MouseMoveEvent e)
        {
            if (OriginalLocation.X == int.MaxValue & OriginalLocation.Y == int.MaxValue)
                OriginalLocation = new System.Windows.Point(e.fX, e.fY);

            // Applies the same 20-unit rule as the window handler, measured in the fX and fY
            // coordinates that the player reports.
            if (Math.Abs(e.fX - OriginalLocation.X) > 20 | Math.Abs(e.fY - OriginalLocation.Y) > 20)
                CloseWindow();
        }

        private string getCurrentWallPaperPath()
        {
            string wallpaper = "";
            try
            {
                // Opens the current user's desktop settings key read-only.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", false);
                if (key != null)
                {
                    // GetValue returns null when Wallpaper is absent, and ToString then throws,
                    // which the empty catch turns into an empty result.
                    wallpaper = key.GetValue("Wallpaper").ToString();
                    key.Close();
                }
            }
            catch (Exception ex) { }
            return wallpaper;
        }

        void CloseWindow()
        {
            // Failures while closing are logged rather than rethrown, so no input handler passes
            // them on.
            try
            {
                Mouse.OverrideCursor = Cursors.Arrow;
                mediaPlayer.close();
                this.Close();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }
}
