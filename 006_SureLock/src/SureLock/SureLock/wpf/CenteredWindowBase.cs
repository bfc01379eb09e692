/*
 * Base window that can size itself to 80% of the primary screen width and centre itself, moves
 * when dragged with the left button, and closes when its view model asks. InitializeLayout applies
 * the width before centring, so the centring uses the new Width. On Loaded it subscribes to
 * CloseRequested of a DataContext that implements IRefreshable, and closes through the application
 * dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Utility.Logger;

namespace App.Views
{
    public class CenteredWindowBase : Window
    {
        public CenteredWindowBase()
        {
            this.Loaded += new RoutedEventHandler(CenteredWindowBase_Loaded);
        }

        public void InitializeLayout()
        {
            ApplyWidth();
            CenterOnScreen();
        }

        private void ApplyWidth()
        {
            double screenWidth = SystemParameters.PrimaryScreenWidth;
            // Example: a 1920-wide primary screen gives a Width of 1536.
            this.Width = 0.8 * screenWidth;
        }

        public void CenterOnScreen()
        {
            double screenWidth = SystemParameters.PrimaryScreenWidth;
            double screenHeight = SystemParameters.PrimaryScreenHeight;
            // With the numbers above, Left = (1920 - 1536) / 2 = 192; Top uses whatever Height is
            // set at the time of the call.
            Left = (screenWidth - this.Width) / 2;
            Top = (screenHeight - this.Height) / 2;
        }

        private void CenteredWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the DataContext present at load time is subscribed; a DataContext assigned
            // later gets no close handling.
            if (this.DataContext is IRefreshable)
            {
                (this.DataContext as IRefreshable).CloseRequested += new EventHandler<EventArgs>(OnCloseRequested);
            }
        }

        private void OnCloseRequested(object sender, EventArgs e)
        {
            try
            {
                // CloseRequested may be raised off the UI thread, so the close is marshalled onto
                // the application dispatcher; any failure is logged, not rethrown.
                Application.Current.Dispatcher.Invoke(new Action(CloseWindow));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void CloseWindow()
        {
            Close();
        }
    }
}
