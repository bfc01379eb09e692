using System.Windows.Controls;

namespace Start_Kiosk.Views.User_Control
{
    /// <summary>
    /// Busy indicator of the login screen (in place of MahApps' ProgressRing).
    /// </summary>
    public class ProgressRing : ProgressBar
    {
        public ProgressRing()
        {
            Width = 120;
            Height = 10;
        }

        public bool IsActive
        {
            get { return IsIndeterminate; }
            set { IsIndeterminate = value; }
        }
    }
}
