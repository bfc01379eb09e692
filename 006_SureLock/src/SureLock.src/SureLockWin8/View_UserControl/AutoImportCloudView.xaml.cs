/*
 * Code-behind for a view that, each time it is shown, focuses the AutoImportCloud text box with
 * the caret after its text, and that keeps DBListView from holding any selection.
 */
using SureLockWin8.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for AutoImportCloudView.xaml
    /// </summary>
    public partial class AutoImportCloudView : UserControl
    {
        public AutoImportCloudView()
        {
            InitializeComponent();
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(AutoImportCloudView_IsVisibleChanged);
        }

       /// <summary>
       /// This tests the control's own Visibility setting rather than the event's new value, so a
       /// collapse of this control does nothing here.
       /// </summary>
       void AutoImportCloudView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                // Focus is set inside the box's own focus scope, and the caret goes to the end so
                // new typing appends to the existing text.
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(AutoImportCloud), AutoImportCloud);
                AutoImportCloud.CaretIndex = AutoImportCloud.Text.Length;
            }
        }

       /// <summary>
       /// This clears the selection as soon as one is made, so rows are never left highlighted.
       /// </summary>
       private void ItemSelected(object sender, SelectionChangedEventArgs e)
       {
           DBListView.UnselectAll();
       }
    }
}
