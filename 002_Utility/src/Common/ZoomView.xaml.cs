/*
 * Shows a short message in a window owned by a parent window and placed near the parent's
 * top-right area; it closes after three seconds or on a mouse press. The constructor stores the
 * parent and starts a WinForms timer with a 3000 ms interval. On load, the window becomes a tool
 * window and PositionMessage sizes it to the measured text and places it relative to the parent.
 * The first tick, or the preview mouse handler, unhooks the timer and closes the window.
 * ShowMessage restarts a running timer and re-runs the positioning.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Drawing;
using System.Windows.Forms;

using System.Reflection;
using Utility.Common;
using System.Windows.Controls;
using System.Windows.Input;

namespace Utility.Windows {
    /// <summary>
    /// Interaction logic for ZoomView.xaml
    /// </summary>
    public partial class ZoomView : Window {

        #region Private Property
        private string _message;
        private string message { get { return _message; } set { _message = value; } }

        private System.Drawing.Size size;

        private Timer timer;


        private Window sourceWindow;
        #endregion


        #region Ctors
        public ZoomView(string message, Window parent)
        {
            InitializeComponent();

            // The parent is kept separately so PositionMessage can read its size, state and
            // position each time it runs.
            this.sourceWindow = parent;

            // Setting Owner keeps this window above the parent and ties its lifetime to it in WPF.
            this.Owner = parent;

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

            // Stopping and then starting the timer resets the three-second countdown. Once the
            // timer has been destroyed and nulled, this step is skipped.
            if (timer != null && timer.Enabled) {
                timer.Stop();
                timer.Start();
            }
            this.message = message;

            this.PositionMessage();
        }
        #endregion

        #region Event Handlers
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Win32.SetToolWindow(new WindowInteropHelper(this).Handle);
            this.PositionMessage();
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DoDisplayToToast();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            this.DoDisplayToToast();
        }
        #endregion

        #region Miscs

        private void DoDisplayToToast()
        {
            DestroyTimer();
            Close();
        }

        /// <summary>
        /// This method is public, so callers can re-measure and re-place the window outside the
        /// load and ShowMessage paths.
        /// </summary>
        public void PositionMessage()
        {
            this.messageBlock.Text = message;

            string fontFamily = this.messageBlock.FontFamily.Source;
            double fontSize = this.messageBlock.FontSize;


            size = TextRenderer.MeasureText(message, new Font(fontFamily, (float)fontSize, System.Drawing.FontStyle.Regular));

            this.Height = size.Height + 10; //padding for the border
            // The width is the bare measured text width, while the height adds 10 units of border
            // padding.
            this.Width = size.Width;

            //take the position from the parent.
            double parentWidth = this.sourceWindow.ActualWidth;
            double parentHeight = this.sourceWindow.ActualHeight;

            double offTop = 0;
            double offLeft = 0;

            // For a maximized parent, the origin comes from non-public Window fields read through
            // reflection instead of Left/Top. The casts require those fields to hold doubles.
            if (sourceWindow.WindowState == WindowState.Maximized)
            {
                offTop = (double)typeof(Window).GetField("MaximizedFixedOffsetTop", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this.sourceWindow);
                offLeft = (double)typeof(Window).GetField("MaximizedFixedOffsetLeft", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this.sourceWindow);
            }
            else
            {
                offLeft = this.sourceWindow.Left;
                offTop = this.sourceWindow.Top;
            }


            // Example: a parent at Left 200, Top 50 with ActualWidth 800 gives Top 150 and Left
            // 860, which puts the window 140 units in from the parent's right edge.
            this.Top = offTop + 100;
            this.Left = offLeft + parentWidth - 140;
        }

        private void InitializeTimer() {

            this.timer = new Timer() { Interval = 3000 };
            timer.Tick += new EventHandler(OnTimerTick);
            timer.Start();
        }

        private void DestroyTimer() {
            timer.Tick -= new EventHandler(OnTimerTick);
            timer.Stop();
            timer = null;
        }
        #endregion
    }
}
