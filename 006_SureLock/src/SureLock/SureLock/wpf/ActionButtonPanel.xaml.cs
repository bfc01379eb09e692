/*
 * User control with no code of its own beyond loading its XAML-defined content when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for ActionButtonPanel.xaml
    /// </summary>
    public sealed partial class ActionButtonPanel : UserControl
    {
        public ActionButtonPanel()
        {
            InitializeComponent();
        }
    }
}
