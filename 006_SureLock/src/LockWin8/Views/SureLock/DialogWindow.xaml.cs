namespace Views
{
    /// <summary>
    /// Wait window of the cloud export; its MessageViewModel closes it.
    /// </summary>
    public partial class DialogWindow : DialogWindowBase
    {
        public DialogWindow()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                var message = DataContext as MessageViewModel;
                if (message != null)
                {
                    message.AddCloseHandler((s, a) => Close());
                }
            };
        }
    }
}
