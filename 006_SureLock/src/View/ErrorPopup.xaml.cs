namespace Views
{
    // tells that a Wi-Fi connection failed (MessageBoxViewModel)
    public partial class ErrorPopup
    {
        public ErrorPopup()
        {
            InitializeComponent();
            Loaded += (sender, e) => PositionWindow();
        }
    }
}
