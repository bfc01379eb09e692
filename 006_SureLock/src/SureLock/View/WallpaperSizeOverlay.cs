/*
 * Code-behind for the status message control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace KioskShell
{
    public sealed partial class StatusMessageControl : UserControl
    {
        public StatusMessageControl()
        {
            InitializeComponent();
        }
    }
}
