/*
 * Base control that collapses itself when its view model asks to close, by subscribing to the
 * IClosable RequestClose event once the control has loaded.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Utility;
using System.Windows.Interop;
using SureLockWin8.ViewModel;
using System.Windows;

namespace SureLockWin8.View_UserControl
{
    public class BaseUserControl : UserControl
    {
        public BaseUserControl()
        {
            Loaded += new RoutedEventHandler(BaseUserControl_Loaded);
        }

        /// <summary>
        /// The DataContext is read only at Loaded, so a view model assigned after this point is not
        /// subscribed and cannot close the control.
        /// </summary>
        private void BaseUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is IClosable)
            {
                (DataContext as IClosable).RequestClose += new EventHandler<EventArgs>(Close);
            }
        }

        /// <summary>
        /// Closing only collapses the control; it stays in the tree and can be made visible again.
        /// </summary>
        private void Close(object sender, EventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
        }
    }
}
