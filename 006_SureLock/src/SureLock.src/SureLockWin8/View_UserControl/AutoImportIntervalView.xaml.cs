/*
 * Code-behind for a view that, on visibility changes while its own Visibility is Visible, gives
 * the autoImportInterval text box keyboard focus with the caret after its current value.
 */
using SureLockWin8.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for AutoImportIntervalView.xaml
    /// </summary>
    public partial class AutoImportIntervalView : UserControl
    {
        public AutoImportIntervalView()
        {
            InitializeComponent();
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(AutoImportIntervalView_IsVisibleChanged);
        }
        
        void AutoImportIntervalView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler runs on both showing and hiding, so this check limits the focus move to
            // the case where the control itself is set to Visible.
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(autoImportInterval), autoImportInterval);
                autoImportInterval.CaretIndex = autoImportInterval.Text.Length;
            }
        }
    }
}
