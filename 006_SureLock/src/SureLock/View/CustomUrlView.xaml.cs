/*
 * Code-behind for the MessagePanel user control; it only loads its markup and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    /// <summary>
    /// Interaction logic for MessagePanel.xaml
    /// </summary>
    public sealed partial class MessagePanel : UserControl
    {
        #region Constructor

        public MessagePanel()
        {
            InitializeComponent();
        }
        #endregion
    }
}
