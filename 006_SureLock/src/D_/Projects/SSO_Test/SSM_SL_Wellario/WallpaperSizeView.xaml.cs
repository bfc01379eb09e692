using System.Windows.Controls;

namespace SureLockWin8.View_UserControl
{
    public partial class WallpaperSizeView : UserControl
    {
        public WallpaperSizeView()
        {
            InitializeComponent();
        }
    }
}
