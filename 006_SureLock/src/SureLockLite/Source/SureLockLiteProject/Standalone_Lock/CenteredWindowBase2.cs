/*
 * Places a window centered across the primary screen, 45 units below its top edge.
 */
using System.Windows;

namespace App.Views
{
    public class CenteredWindowBase2 : CenteredWindowBase
    {

        public void CenterOnScreen2()
        {
            double x = SystemParameters.PrimaryScreenWidth;
            Left = x / 2 - Width / 2;
            Top = 45;
        }
    }
}
