using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Utility.Common;

namespace Views
{
    /// <summary>
    /// Interaction logic for AppFolderSetting.xaml
    /// </summary>
    public sealed partial class AppFolderSetting : DialogWindowBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public AppFolderSetting()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
