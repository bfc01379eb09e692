/*
 * WPF user control whose code-behind only loads its markup-defined content.
 */
using System.Windows.Controls;

namespace App.Views
{
    public sealed partial class StatusControl : UserControl
    {
        public StatusControl()
        {
            InitializeComponent();
        }
    }
}
