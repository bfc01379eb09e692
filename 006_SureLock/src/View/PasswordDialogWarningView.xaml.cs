/*
 * Centres the warning dialog horizontally on the primary screen and places it 45 units from the
 * top, using the Width that InitializeComponent has just applied from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Utility.Common;
using Utility.Logger;
using System.Data.SQLite;
using Microsoft;
using SureLockWin8.ViewModel;
using Utility;

namespace SureLockWin8.View
{
    public partial class PasswordDialogWarningView
    {
        #region Constructor

        public PasswordDialogWarningView()
        {
            InitializeComponent();
            var width = System.Windows.SystemParameters.PrimaryScreenWidth;
            Left = width / 2 - this.Width / 2;
            Top = 45;
        }

        #endregion
        
    }
}
