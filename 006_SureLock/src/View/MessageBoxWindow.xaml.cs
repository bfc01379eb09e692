namespace Views
{
    // a message with an OK button (MessageBoxViewModel)
    public partial class MessageBoxWindow
    {
        public MessageBoxWindow()
        {
            InitializeComponent();
        }
    }
}
