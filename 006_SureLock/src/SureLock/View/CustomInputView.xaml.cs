/*
 * Shows a notification view model in a tool window that plays a close animation and then closes
 * itself. The animation starts when the view model is dismissed, when the window loses focus, or
 * when the display settings change. Each of these three routes only starts the storyboard, and the
 * window closes later from the storyboard's completion handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using Utility.Common;

namespace Views
{
    /// <summary>
    /// Interaction logic for PopupWindow.xaml
    /// </summary>
    public sealed partial class PopupWindow : Window
    {
        /// <summary>
        /// Windows message codes for WM_KILLFOCUS and WM_DISPLAYCHANGE, which HookProc compares
        /// against msg.
        /// </summary>
        private const int WmKillFocus = 8;
        private const int WmDisplayChange = 126;

        #region Constructor

        public PopupWindow(NotificationViewModel notificationViewModel)
        {
            //set datacontext
            this.DataContext = notificationViewModel;
            //Dismiss of child requested then close this window
            notificationViewModel.AddDismissed((sender2, args) =>
            {
                PlayCloseAnimation();
            });
            InitializeComponent();
            InitializeWindow();
        }

        private void InitializeWindow()
        {
            SetToolWindow();
        }
        #endregion

        #region Methods

        /// <summary>
        /// EnsureHandle creates the native window during construction, so the tool-window style and
        /// the message hook are in place before the window is first shown.
        /// </summary>
        private void SetToolWindow()
        {
            //Gets System Handle
            var handle = new WindowInteropHelper(this).EnsureHandle();

            //Sets the Tool Window
            Win32.SetToolWindow(handle);

            //Adds a hook to watch the window messages
            HwndSource.FromHwnd(handle).AddHook(HookProc);
        }

        private IntPtr HookProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            //Check if the window lost focus or the display changed
            if (msg == WmKillFocus || msg == WmDisplayChange)
            {
                PlayCloseAnimation();
            }
            // Returning zero and leaving handled false lets the window keep its normal handling of
            // every message, including the two that start the close.
            return IntPtr.Zero;          
        }

        private void PlayCloseAnimation()
        {
            // If the storyboard resource is missing, nothing happens and the window stays open.
            var storyboard = this.Resources[StringTable.rq(-586887162)] as Storyboard;
            if (storyboard != null)
            {
                storyboard.Begin();
            }
        }

        private void CloseStoryboard_Completed(object sender, EventArgs e)
        {
            // Close is posted rather than called directly, so it runs after the storyboard's
            // completion callback has returned.
            Application.Current.Dispatcher.BeginInvoke(new Action(CloseWindow));
        }

        private void CloseWindow()
        {
            Close();
        }

        //Deselect the selection
        private void ItemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection on every change leaves no item highlighted in the list.
            ItemList.UnselectAll();
        }
       
        #endregion
    }
}
