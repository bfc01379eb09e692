using System.Windows;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for ItemListWindow.xaml
    /// </summary>
    public sealed partial class ItemListWindow : CenteredWindowBase
    {
        /// <summary>
        /// Centering and close-on-request come from CenteredWindowBase; content is in XAML.
        /// </summary>
        public ItemListWindow()
        {
            InitializeComponent();
        }
    }
}
