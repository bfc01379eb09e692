/*
 * Code-behind for a user control that gives the CloudId text box focus, with the caret after its
 * text, on every visibility change, and clears DBListView's selection whenever ItemSelected runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SureLockWin8.ViewModel;
using System.Windows.Controls.Primitives;
using System.Data.SQLite;
using System.Security.Cryptography;
using System.Windows.Threading;
namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for ImportCloudSettingsView.xaml
    /// </summary>
    public partial class ImportCloudSettingsView : UserControl
    {
        #region Constructor

        public ImportCloudSettingsView()
        {
            this.InitializeComponent();
            IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(ImportCloudSettingsView_IsVisibleChanged);
        }

        void ImportCloudSettingsView_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // There is no Visibility check here, so this also runs when the control is hidden.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(CloudId), CloudId);
            CloudId.CaretIndex = CloudId.Text.Length;
        }

        private void ItemSelected(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection as soon as it changes leaves no item highlighted; the
            // SelectionChanged raised by UnselectAll then finds nothing left to clear.
            DBListView.UnselectAll();
        }

        #endregion

    }
}
