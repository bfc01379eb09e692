/*
 * Moves keyboard focus into the wallpaper text box whenever the dialog becomes visible, and places
 * the caret after any existing text so typing appends to it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace SureLockWin8.View_UserControl
{
    /*
        * Interaction logic for WallpaperDialogView.xaml
        */
    public partial class WallpaperDialogView : UserControl
    {
        public WallpaperDialogView()
        {
            InitializeComponent();
            IsVisibleChanged += WallpaperDialogView_IsVisibleChanged;
        }

        void WallpaperDialogView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler runs on both show and hide, so this check skips focusing while
            // Visibility is Hidden or Collapsed.
            if (Visibility == System.Windows.Visibility.Visible)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(wallpaperTextbox), wallpaperTextbox);
                wallpaperTextbox.CaretIndex = wallpaperTextbox.Text.Length;
            }
        }
    }
}
