/*
 * Code-behind for the main menu control that keeps the row layout of the allowed-application and
 * allowed-website views current. It calls SetRowDefinitions on both views when display settings
 * change, and on one view when its menu entry is selected. It also clears MainMenuList's selection
 * after every change and swallows arrow keys.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SureLockWin8.View_UserControl;
using Microsoft.Win32;
using System.Security.Cryptography;
namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for MainMenuView.xaml
    /// </summary>
    public partial class MainMenuView : UserControl
    {
        #region Constructor
        public MainMenuView()
        {
            this.InitializeComponent();
            // SystemEvents.DisplaySettingsChanged is static, so display changes such as a new
            // resolution reach this control for as long as the handler stays attached.
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }


        #endregion

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Both views are refreshed, because either one may be showing when the display
            // changes.
            allowedApplicationView.SetRowDefinitions();
            allowedWebsiteView.SetRowDefinitions();
        }

        private void MainMenuList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The SelectionChanged raised by UnselectAll finds nothing selected, so the handler
            // does not loop.
            MainMenuList.UnselectAll();
        }

        private void AllowedAppsSelected(object sender, RoutedEventArgs e)
        {
            allowedApplicationView.SetRowDefinitions();

        }

        private void AllowedWebsitesSelected(object sender, RoutedEventArgs e)
        {
            allowedWebsiteView.SetRowDefinitions();

        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch(e.Key){
                case Key.Up:
                case Key.Down:
                case Key.Left:
                case Key.Right:
                    // Handling the arrow keys in the tunneling preview phase stops them from
                    // reaching any child element, so they cannot move focus or selection inside
                    // the menu.
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

    }
}
