/*
 * Code-behind for a settings list view that lifts its bottom edge by the taskbar height when
 * shown, clears any selection made in the list, and handles touch boundary feedback.
 */
using SureLockWin8.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Utility;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for BrowserSettingsView.xaml
    /// </summary>
    public partial class BrowserSettingsView: UserControl
    {
        public BrowserSettingsView()
        {
            InitializeComponent();
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(BrowserSettingsView_IsVisibleChanged);
        }

       void BrowserSettingsView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
       {
          // The margin is set only once the list has a laid-out height; on a show before the first
          // layout, ActualHeight is 0 and the margin stays unchanged.
          if(this.IsVisible && BrowserSettingsList.ActualHeight != 0){
              this.Margin = new Thickness(0,0,0,Utility.Utils.GetTaskbarHeight());
          }
       }

       private void BrowserSettingsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
       {
           BrowserSettingsList.UnselectAll();
       }

       /// <summary>
       /// Marking boundary feedback handled stops WPF from shifting the whole window when a touch
       /// pan reaches the end of the scrollable list.
       /// </summary>
       private void OnManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
       {
          e.Handled = true; 
       }
    }
}
