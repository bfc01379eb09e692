using System.Windows;

namespace Views
{
    /// <summary>
    /// Shows the new Cloud ID (DataContext CommandViewModel); it closes when its view model does.
    /// </summary>
    public partial class CloudIdDialogWindow : Window
    {
        public CloudIdDialogWindow()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                var viewModel = e.NewValue as CommandViewModel;
                if (viewModel != null)
                {
                    viewModel.AddClosing((s, a) => Close());
                }
            };
        }
    }
}
