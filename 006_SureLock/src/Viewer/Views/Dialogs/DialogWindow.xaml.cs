using System.Windows;

namespace Views
{
    /// <summary>
    /// The wait dialog (DataContext MessageViewModel); it closes when its view model asks to.
    /// </summary>
    public partial class DialogWindow : Window
    {
        public DialogWindow()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                var viewModel = e.NewValue as MessageViewModel;
                if (viewModel != null)
                {
                    viewModel.AddCloseHandler((s, a) => Close());
                }
            };
        }
    }
}
