/*
 * Code-behind for the OptionListPanel user control; it only loads its markup and adds no logic.
 */
using System.Windows.Controls;

namespace Views
{
    /// <summary>
    /// Interaction logic for OptionListPanel.xaml
    /// </summary>
    public sealed partial class OptionListPanel : UserControl
    {
        #region Constructor

        public OptionListPanel()
        {
            InitializeComponent();
        }

        #endregion
    }
}
