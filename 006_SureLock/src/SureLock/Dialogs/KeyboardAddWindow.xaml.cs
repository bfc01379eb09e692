namespace Views
{
    /// <summary>
    /// Adds a key combination (DataContext KeyboardFilterViewModel2, which reports its end through AddChanged).
    /// </summary>
    public partial class KeyboardAddWindow
    {
        public KeyboardAddWindow()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                var viewModel = e.NewValue as KeyboardFilterViewModel2;
                if (viewModel != null)
                {
                    viewModel.AddChanged((s, a) => Close());
                }
            };
        }
    }
}
