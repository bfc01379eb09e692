namespace Views
{
    /// <summary>
    /// Adds a key combination (DataContext KeyboardFilterViewModel2, which reports its end through AddChanged; DialogWindowBase closes it then).
    /// </summary>
    public partial class KeyboardAddWindow
    {
        public KeyboardAddWindow()
        {
            InitializeComponent();
        }
    }
}
