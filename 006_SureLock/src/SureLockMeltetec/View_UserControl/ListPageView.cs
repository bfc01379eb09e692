using System.Windows;
using System.Windows.Controls;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Host of the allowed applications and allowed websites pages in MainMenuView (their DataTemplates draw them).
    /// </summary>
    public sealed class ListPageView : ContentControl
    {
        /// <summary>
        /// The page gets the height of the settings list for the screen's orientation (MainMenuViewModel.SettingsListHeight).
        /// </summary>
        public void SetRowDefinitions()
        {
            double screenHeight = SystemParameters.PrimaryScreenHeight;
            Height = AppHelpers.IsLandscapeScreen() ? screenHeight * 650 / 768 : screenHeight * 1200 / 1366;
        }
    }
}
