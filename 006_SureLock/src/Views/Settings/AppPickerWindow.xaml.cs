namespace Views
{
    /// <summary>
    /// The installed and system applications (AppPickerViewModel); closes when the picker is done or cancelled.
    /// </summary>
    public partial class AppPickerWindow : DialogWindowBase
    {
        public AppPickerWindow()
        {
            InitializeComponent();
        }
    }
}
