/*
 * WPF window whose code-behind only loads its markup-defined content.
 */
namespace App.Views
{
    public sealed partial class OptionsWindow : CenteredWindowBase
    {
        public OptionsWindow()
        {
            InitializeComponent();
        }
    }
}
