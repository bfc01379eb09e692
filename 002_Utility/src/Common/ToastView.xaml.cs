/*
 * Shows a short message in a window placed near the bottom centre of the primary screen, which
 * closes itself after three seconds or on a mouse press. The constructor starts a WinForms timer
 * with a 3000 ms interval. On load, the window is turned into a tool window and sized around the
 * measured text. The first timer tick, or the preview mouse handler, unhooks the timer, drops it
 * and closes the window. ShowMessage restarts a running timer and re-sizes the window for the new
 * text.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using System.Windows.Interop;

using System.Drawing;
using System.Windows.Controls;
using System.Windows.Input;

using Utility.Common;

namespace Utility.Windows {
    /// <summary>
    /// Interaction logic for ToastView.xaml
    /// </summary>
    public partial class ToastView : Window {

        #region Private Property
        private string _message;
        private string message { get { return _message; } set { _message = value; } }

        private System.Drawing.Size size;

        private Timer timer;

        #endregion

        #region Ctors
        public ToastView(string message) {

            InitializeComponent();

            this.message = message;

            this.Loaded += new RoutedEventHandler(OnLoaded);


            this.InitializeTimer();

        }
        #endregion

        #region Methods
        /// <summary>
        /// Shows (or re-shows) the message window with the new messge
        /// </summary>
        /// <param name="message"></param>
        public void ShowMessage(string message) {

            // Stopping and then starting the timer resets the three-second countdown. Once
            // DestroyTimer has set the timer to null, this step is skipped.
            if (timer != null && timer.Enabled) {
                timer.Stop();
                timer.Start();
            }
            this.message = message;

            SetInitialsAndShow();

        }
        #endregion

        #region Event Handlers
        private void OnLoaded(object sender, RoutedEventArgs e) {
            Win32.SetToolWindow(new WindowInteropHelper(this).Handle);

            SetInitialsAndShow();

        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e) {
            DoDisplayToToast();
        }

        private void OnTimerTick(object sender, EventArgs e) {
            DoDisplayToToast();
        }
        #endregion

        #region Miscs

        /// <summary>
        /// The timer is torn down before Close, so no further tick can call Close again on a window
        /// that is already closing.
        /// </summary>
        private void DoDisplayToToast() {
            DestroyTimer();
            Close();
        }

        private void SetInitialsAndShow() {

            messageBlock.Text = message;

            string fontFamily = messageBlock.FontFamily.Source;
            double fontSize = messageBlock.FontSize;


            // The text is measured with a GDI font built from the WPF block's family and size, so
            // the window size follows the rendered message.
            size = TextRenderer.MeasureText(message, new Font(fontFamily, (float)fontSize, System.Drawing.FontStyle.Regular));

            this.Height = size.Height + 25; //padding for the border

            this.Width = size.Width + 35;
            double desktopWidth = SystemParameters.PrimaryScreenWidth;
            double desktopHeight = SystemParameters.PrimaryScreenHeight;
            // Wide text is capped to the screen width minus 100, with one extra text height added
            // for each whole overflow. Example: on a 1920-wide screen with 2500-wide text, the
            // width becomes 1820, NoOfLines is (int)(2500/1820) = 1, and the height grows by one
            // line.
            if (size.Width > desktopWidth - 100) {
                this.Width = desktopWidth - 100;
                int NoOfLines = (int)(size.Width / (desktopWidth - 100));
                this.Height = this.Height + size.Height * NoOfLines;

            }

            // Centres the window horizontally, then lifts it 60 units above the screen's bottom
            // edge.
            this.Left = (desktopWidth - this.Width) / 2;
            this.Top = (desktopHeight - this.Height - 60);
        }

        private void InitializeTimer() {

            this.timer = new Timer() { Interval = 3000 };
            timer.Tick += new EventHandler(OnTimerTick);
            timer.Start();
        }

        private void DestroyTimer() {
            timer.Tick -= new EventHandler(OnTimerTick);
            timer.Stop();
            // Nulling the field makes the guard in ShowMessage skip the restart after the window
            // has been dismissed.
            timer = null;
        }
        #endregion
    }
}
