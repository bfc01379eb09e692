using System.Windows;
using System.Windows.Controls;
using SureLockWin8.Model;

namespace SureLockWin8.View_UserControl
{
	public partial class TaskbarView : UserControl
	{
        
        public TaskbarView()
        {
            this.InitializeComponent();
        }
        
        #region Internal Members

        private void selectedTaskbarApplication( object sender, SelectionChangedEventArgs e )
        {   
              Applications.UnselectAll();
        }

        #endregion
    }
}
