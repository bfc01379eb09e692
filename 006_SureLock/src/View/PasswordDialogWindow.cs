/*
 * Base window whose PositionWindow centres it horizontally on the primary screen, 45 units down.
 */
using System.Windows;

namespace SureLockWin8.View
{
    public class PasswordDialogWindow : BaseWindow
    {
        public void PositionWindow()
        {
            var width = System.Windows.SystemParameters.PrimaryScreenWidth;
            Left = width / 2 - this.Width / 2;
            Top = 45;
        }
    }
}
