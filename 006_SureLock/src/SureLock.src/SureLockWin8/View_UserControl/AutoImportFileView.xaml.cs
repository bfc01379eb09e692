/*
 * Code-behind for a view that, whenever its own Visibility is Visible as visibility changes,
 * focuses the ImportFromFile text box and places the caret at the end of its text.
 */
using SureLockWin8.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for AutoImportFileView.xaml
    /// </summary>
    public partial class AutoImportFileView : UserControl
    {
        public AutoImportFileView()
        {
            InitializeComponent();
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(AutoImportFileView_IsVisibleChanged);
        }
        
        void AutoImportFileView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                // Focus is set within the box's focus scope, and moving the caret to Text.Length
                // lets typing continue after the current path.
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(ImportFromFile), ImportFromFile);
                ImportFromFile.CaretIndex = ImportFromFile.Text.Length;
            }
        }
    }
}
