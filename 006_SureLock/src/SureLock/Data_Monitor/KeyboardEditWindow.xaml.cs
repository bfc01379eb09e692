namespace Views
{
    /// <summary>
    /// Edits a key combination (DataContext KeyboardFilterViewModel; DialogWindowBase closes it on Closed).
    /// </summary>
    public partial class KeyboardEditWindow
    {
        public KeyboardEditWindow()
        {
            InitializeComponent();
        }
    }
}
