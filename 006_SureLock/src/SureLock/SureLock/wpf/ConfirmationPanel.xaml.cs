/*
 * User control with no code of its own beyond loading its XAML-defined content when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for ConfirmationPanel.xaml
    /// </summary>
    public sealed partial class ConfirmationPanel : UserControl
    {
        public ConfirmationPanel()
        {
            InitializeComponent();
        }
    }
}
