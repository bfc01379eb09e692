namespace Views
{
    // asks the password of a Wi-Fi network (PasswordDialogViewModel)
    public partial class PasswordWindow2
    {
        public PasswordWindow2()
        {
            InitializeComponent();
            Loaded += (sender, e) => PositionWindow();
        }
    }
}
