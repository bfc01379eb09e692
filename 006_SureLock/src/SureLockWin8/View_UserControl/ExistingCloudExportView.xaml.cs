/*
 * Focuses the CloudId box with its caret after any existing text each time the control is shown,
 * and clears any selection made in DBListView.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for ExistingCloudExportView.xaml
    /// </summary>
    public partial class ExistingCloudExportView : UserControl
    {

        public ExistingCloudExportView()
        {
            InitializeComponent();
            IsVisibleChanged += ExistingCloudExportView_IsVisibleChanged;
        }

        private void ExistingCloudExportView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hiding the control also raises IsVisibleChanged, so focus moves only when it is
            // shown.
            if (Visibility == Visibility.Visible)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(CloudId), CloudId);
                CloudId.CaretIndex = CloudId.Text.Length;
            }
        }
        private void ItemSelected(object sender, SelectionChangedEventArgs e)
        {
            // The list never keeps a selection, so an entry can be picked again.
            DBListView.UnselectAll();
        }
    }
}
